/*
 * Applies ColorChanger's resolved colour to the GeometricPrimitive on the same object, which is
 * found lazily and cached. Start deactivates the object when there is none.
 */
using UnityEngine;

public class QuadColorChanger : ColorChanger 
{
	/* Private Vars */
	private GeometricPrimitive __myQuad;

	/* Initialization Stuff */
	private void Start()
	{
		if (_myQuad == null)
		{
			Debug.LogError("CANT PUT QUADCOLORCHANGER ON SOMETHING THAT AINT A QUAD");
			gameObject.SetActive(false);
		}
	}

	/* Public Functions */
	public override void UpdateColor()
	{
		if (_myQuad != null)
		{
			// With shouldRespectCurrentAlpha the quad keeps its current alpha and only its RGB
			// changes; otherwise overrideAlpha is used.
			float alpha = shouldRespectCurrentAlpha ? _myQuad.color.a : overrideAlpha;
			_myQuad.color = GetColor(alpha);
		}
	}

	public void OnDestroy()
	{
		if (ColorManager.instance != null)
		{
			ColorManager.instance.Unregister(this);
		}
	}
	
	/* Utilities */
	private GeometricPrimitive _myQuad 
	{
		get
		{
			if (__myQuad == null)
			{
				__myQuad = GetComponent<GeometricPrimitive>();
			}
			
			return __myQuad;
		}	
	}
}
