/*
 * Runs the pharmacy screen. Initialize fills a scrollable list with every product and starts the
 * balance display from the balance saved on the last visit. Once Construct finishes, Update runs
 * every frame: it follows the list's active item, refreshes the balance header and redraws product
 * details only when flagged. When the shown balance differs from the live one, AdjustBalance
 * counts it over with a looping sound, then stores it. Button presses change the current product
 * through ProductAdapter and save the profile.
 */
using System.Collections;
using UnityEngine;

public class PharmacyModalContent : ModalContent
{
	public ScrollableList productList;
	public ProductListItem productListItemPrefab;
	
	//header
	public InfoTag newProductsInfoTag;
	public Scrollbar scrollbar;
	
	//main content
	public UpgradeBar upgradeBar;
	public TextMesh vitaminBalanceTextMesh;
	public TextMesh productNameTextMesh;
	public TextMesh productTypeTextMesh;
	public TextMesh productDescriptionTextMesh;
	public ProductOption[] productOptions;
	
	public MenuActionPair gameOverMenu;
	
	private PharmacyProduct _currentProduct;
	private int _drugstoreBalance;
	/// <summary>
	/// Stays false until Construct finishes, so the per-frame refresh waits for the opening
	/// transition.
	/// </summary>
	private bool _allowUpdate;
	
	public float balanceAdjustmentTime = 2.0f;
	
	/// <summary>
	/// False while AdjustBalance runs, which keeps GetBalance from restarting the count every
	/// frame.
	/// </summary>
	private bool _doneAdjusting = true;
	/// <summary>
	/// Set when the shown product changes or is modified; UpdateMainContent redraws only then and
	/// clears it.
	/// </summary>
	private bool _shouldUpdatePharmacy = true;
	private Sfx _balanceSfx;
	
	//* INITIALIZATIONS * //
	
	public override void Initialize()
	{
		PopulateProductList();
		
		// Starting from the last saved balance leaves a gap to the live balance that the count can
		// animate.
		_drugstoreBalance = _profile.GetLastStoreBalance();
		
		UpdateCurrentProduct();
		UpdateHeader();
		UpdateMainContent();
		
		base.Initialize();
	}
	
	public override IEnumerator Construct()
	{
		yield return StartCoroutine(base.Construct());
		_allowUpdate = true;
		_shouldUpdatePharmacy = true;
		scrollbar.currentValue = 0.0f;
		UpdateNewProducts();
	}
	
	public override IEnumerator Deconstruct()
	{
		// Storing the balance on close makes the next visit start from the current amount instead
		// of counting again.
		_profile.UpdateLastStoreBalance();
		yield return StartCoroutine(base.Deconstruct());
	}
	
	private void OnDestroy()
	{
		// Leaving during the balance count ends its looping sound with the count.
		if (_balanceSfx != null) { Destroy(_balanceSfx.gameObject); }
	}
	
	private void Update()
	{
		if (_allowUpdate == false) { return; }
		UpdateCurrentProduct();
		UpdateHeader();
		UpdateMainContent();
	}
	
	private void PopulateProductList()
	{
		productList.ClearList();
		
		foreach (PharmacyProduct product in ProductAdapter.GetAllProducts())
		{
			ProductListItem item = (ProductListItem)Instantiate(productListItemPrefab, transform.position, Quaternion.identity);
			item.Initialize(product, this);
			productList.AddListItem(item);
		}
	}
	
	//* DATA MANIPULATION * //
	
	private void UpdateCurrentProduct()
	{
		CheckIfActiveItemChanged();
		
		_currentProduct = ProductAdapter.UpdateProduct(_currentProduct);
	}
	
	private void CheckIfActiveItemChanged()
	{
		ProductListItem activeListItem = (ProductListItem)productList.GetActiveItem();
		// Items compare by reference; a new active item flags the main content for a redraw.
		if (activeListItem.product != _currentProduct)
		{
			_currentProduct = activeListItem.product;
			_shouldUpdatePharmacy = true;
		}
	}

	//* VISUAL MANIPULATION * //

	private void UpdateHeader()
	{
		vitaminBalanceTextMesh.text = GetBalance();
	}

	private void UpdateNewProducts()
	{
		if(newProductsInfoTag.UpdateWithNewProducts()){
			newProductsInfoTag.whiteFlasher.renderer.enabled = false;
		}
		// Every list item's product is refreshed, so the list reflects an upgrade just made.
		foreach(ProductListItem li in productList.list)
		{
			li.product = ProductAdapter.UpdateProduct(li.product);
		}
	}

	private void UpdateMainContent()
	{
		if (!_shouldUpdatePharmacy) { return; }
		
		UpdateTextDisplays(_currentProduct);
		upgradeBar.UpdateBar(_currentProduct);
		
		foreach (ProductOption option in productOptions)
		{
			option.UpdateDisplay(_currentProduct);
		}
		
		_shouldUpdatePharmacy = false;
	}

	private void UpdateTextDisplays(PharmacyProduct product)
	{
		productNameTextMesh.text = product.name;
		productTypeTextMesh.text = product.type;
		productDescriptionTextMesh.text = product.description;
	}

	private bool CheckIfGameOver()
	{
		return Settings<MenuSettings>.Instance.referer == gameOverMenu.GetMenuNode();
	}

	private string GetBalance()
	{
		// A count starts only when the shown and live balances differ, none is running, and the
		// profile allows it. The coroutine is named by string so StopCoroutine can stop it by that
		// name.
		if (_drugstoreBalance != _profileBalance && _doneAdjusting && CheckIfShouldUpdateBalance())
		{
			StopCoroutine("AdjustBalance");
			StartCoroutine("AdjustBalance");
			_doneAdjusting = false;
		}
		
		return string.Format("{0:n0}", _drugstoreBalance);
	}
	
	private void ForceUpdateBalance()
	{
		_drugstoreBalance = _profileBalance;
	}

	private bool CheckIfShouldUpdateBalance()
	{
		return _profile.CheckIfShouldUpdateBalance();
	}

	private IEnumerator AdjustBalance()
	{
		float timer = 0.0f;
		int startBalance = _drugstoreBalance;
		
		Sfx sfx = _balanceSfx = Settings<SfxSettings>.Instance.CreateSound("LevelStat");
		sfx.loop = true;
		sfx.PlaySound();
		
		while (timer < balanceAdjustmentTime)
		{
			// E.g. counting from 1,000 to 1,500 over 2 seconds, after 1 second this reads
			// (int)Lerp(1000,1500,0.5) = 1,250. Dividing by timeScale counts in real time even
			// when the game clock is slowed.
			_drugstoreBalance = (int)Mathf.Lerp(startBalance, _profileBalance, timer/balanceAdjustmentTime);
			timer += Time.deltaTime/Time.timeScale;
			yield return 0;
		}
		
		Destroy(sfx.gameObject);
		
		// The loop stops before the lerp reaches 1, so the balance is set to the exact live value
		// here.
		_profile.UpdateLastStoreBalance();
		_drugstoreBalance = _profileBalance;
		_doneAdjusting = true;
	}

	private void PlayEquipSound(bool isEquipped)
	{
		SfxSettings settings = Settings<SfxSettings>.Instance;
		// This runs before the equip toggles, so an already equipped product plays the unequip
		// sound.
		if (isEquipped)
		{
			settings.PlaySound("ModalUnequip");
		}else
		{
			settings.PlaySound("ModalEquip");
		}
	}
	
	//* UTILITIES * //
	
	public void OnButtonPressed(PharmacyButton button)
	{
		switch (button.buttonAction)
		{
			case PharmacyAction.Equip:
				PlayEquipSound(_currentProduct.isEquipped);
				ProductAdapter.EquipProduct(_currentProduct);
				_shouldUpdatePharmacy = true;
				break;
			
			case PharmacyAction.Upgrade:
				ProductAdapter.UpgradeProduct(_currentProduct);
				UpdateNewProducts();
				_shouldUpdatePharmacy = true;
				break;
				
			case PharmacyAction.Maxed:
				Settings<SfxSettings>.Instance.PlaySound("AchCheer");
				break;
		}
		// The profile is saved after every press, including Maxed, which only plays a cheer.
		_profile.Save();
	}
	
	private PlayerProfile _profile { get { return ProfileManager.GetCurrentProfile(); } }
	private int _profileBalance { get { return _profile.balance; } }

}
