/*
 * A debug panel, switched by TogglePanel, for editing the current profile. It adds 1,000,000 to
 * the balance, buys products and buys their upgrades. OnGUI draws a numbered row for each product,
 * and CheckForInput gives the same actions on keys 0 to 9 while the panel shows.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerProfileDebug : MonoBehaviour
{
	private PlayerProfile _profile { get { return ProfileManager.GetCurrentProfile(); } }
	
	private List<Product> _products { get { return Settings<ProductSettings>.Instance.products; } }
	private List<ProductInfo> _inventory { get { return _profile.inventory; } }
	
	private bool _showPanel = false;
	
	void Update ()
	{
		if (_showPanel == false)
			return;
		
		CheckForInput();
	}
	
	void OnGUI ()
	{
		if (_showPanel == false)
			return;
		
		GUILayout.BeginHorizontal(GUILayout.Width(300));
			if (GUILayout.Button("0. Balance: " + string.Format("{0:n0}", _profile.balance))) _profile.balance += 1000000;
		GUILayout.EndHorizontal();
		
		var count = 1;
		
		foreach (var p in _products)
		{
			GUILayout.BeginHorizontal(GUILayout.Width(300));
				GUILayout.Label(count + " " + p.name);
				
				var info = _profile.GetProductInfo(p);
				
				if (info == null)
				{
					if (GUILayout.Button("Purchase", GUILayout.Width(100)))
					{
						_profile.PurchaseProduct(p);
					}
				}
				else
				{
					GUILayout.Box(info.GetData().GetValue().ToString());
								
					// Shows the current upgrade level over the product's upgrade count.
					var name = string.Format("{0} / {1}", info.currentUpgradeLevel, p.upgrades.Count);
					
					if (GUILayout.Button(name, GUILayout.Width(100)))
					{
						var success = _profile.PurchaseProductUpgrade(p);
						
						// A failed upgrade purchase unpurchases the product, so repeated clicks
						// cycle it back to the Purchase button.
						if (success == false)
						{
							_profile.UnpurchaseProduct(p);
						}	
					}
				}
				
			GUILayout.EndHorizontal();
			
			count++;
		}
	}
	
	private void CheckForInput()
	{
		if (Input.GetKeyDown(KeyCode.Alpha0)) _profile.balance += 1000000;

		// Only the first nine products get a number key, and key i maps to product i - 1.
		for (var i = 1; i < _products.Count + 1 && i < 10; ++i)
		{
			if (Input.GetKeyDown(i.ToString()))
			{
				var p = _products[i - 1];
				var info = _profile.GetProductInfo(p);
				
				if (info == null)
				{
					_profile.PurchaseProduct(p);
				}
				else
				{	
					var success = _profile.PurchaseProductUpgrade(p);
					
					if (success == false)
					{
						_profile.UnpurchaseProduct(p);
					}
				}
			}
		}
	}
	
	public void TogglePanel()
	{
		_showPanel = !_showPanel;
	}
}
