/*
 * Resolves one palette colour for its object from the player colour id and passes it to
 * UpdateColor, which subclasses override to apply it; the base version does nothing. Awake waits
 * frame by frame for ColorManager.instance, then registers with it and applies the current player
 * id. OnEnable does the same application when the manager already exists. ColorChange is the main
 * path: SetColor picks a PaletteColorType, then OnPaletteChanged caches the palette, looks up the
 * RGB and calls UpdateColor.
 */
using UnityEngine;
using System.Collections;

public class ColorChanger : MonoBehaviour, IColorizable 
{
	/* Editor Vars */
	public bool useStaticColor = false;
	public PaletteColorType staticColor;
	public PaletteColorType colorOne;
	public PaletteColorType colorTwo;
	public bool shouldRespectCurrentAlpha = false;
	
	protected PaletteColorType colorToUse;
	public float overrideAlpha = 1.0f;
	private Palette _colors;
	private Color _currentColor;
	
	public Palette colors
	{
		get
		{
			if (_colors == null)
			{
				// The first read with no palette set falls back to entry 1 of the manager's
				// levels; OnPaletteChanged replaces it later.
				_colors = ColorManager.instance.levels[1];
			}
			
			return _colors;
		}
		set
		{
			_colors = value;
		}
	}
	
	/* Initialization Stuff */
	void Awake()
	{
		StartCoroutine(RegisterToColorManager());
	}
	
	void OnEnable()
	{
		if (ColorManager.instance != null)
		{
			ColorChange(Settings<ColorSettings>.Instance.playerColorId);
		}
	}
	private IEnumerator RegisterToColorManager()
	{
		while (ColorManager.instance == null)
		{
			yield return true;
		}
		
		if (ColorManager.instance != null)
		{
			ColorManager.instance.Register(this);
			ColorChange(Settings<ColorSettings>.Instance.playerColorId);
		}
	}
	
	void OnDestroy()
	{
		if (ColorManager.instance != null)
		{
			ColorManager.instance.Unregister(this);
		}	
	}
	
	/* Public functions */
	
	public void SetColor(int colorID)
	{
		if (useStaticColor)
		{
			colorToUse = staticColor;
			return;
		}
		
		// Id 0 selects colorOne; any other id, such as 1 or -1, selects colorTwo.
		if (colorID == 0)
		{
			colorToUse = colorOne;
		}
		else
		{
			colorToUse = colorTwo;
		}
	}
	
	public void SetAlpha(float alpha)
	{
		overrideAlpha = alpha;
		// Only the alpha changes; the RGB stays the one resolved by the last palette change.
		UpdateColor();
	}
	
	public void ColorChange(int id)
	{
		SetColor(id);
		if (ColorManager.instance == null)
			return;
		
		OnPaletteChanged(ColorManager.instance.GetCurrentPalette());
	}
	
	public void OnPaletteChanged(Palette colors)
	{
		_colors = colors;
		// The ternary keeps staticColor even when no SetColor call has run yet.
		_currentColor = useStaticColor ? colors.GetColor(staticColor) : colors.GetColor(colorToUse);
		UpdateColor();
	}
	
	public virtual void UpdateColor()
	{
		
	}
	
	public Color GetColor(float alpha)
	{
		return new Color(_currentColor.r, _currentColor.g, _currentColor.b, alpha);
	}
	
	public Color GetColor()
	{
		return GetColor(overrideAlpha);
	}
	
	public Color ColorToUse()
	{
		return GetColor();
	}
}
