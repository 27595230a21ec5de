/*
 * On every palette change, caches the palette colours named in colorsToUse in the same order.
 * SwitchToColor(id) then sets the particle start colour to the colour for colorsToUse[id].
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleSystemColorSwitcher : MonoBehaviour, IColorizable
{
	public PaletteColorType[] colorsToUse;
	
	private List<Color> _colors;
	private bool registered;
	
	/* Initialization */
	private void Start()
	{
		registered = false;
		_colors = new List<Color>();
	}
	
	private void Update()
	{
		if (!registered && ColorManager.instance != null)
		{
			ColorManager.instance.Register(this);
			registered = true;
		}
	}
	
	public void SwitchToColor(int id)
	{
		// The list is empty until the first palette arrives, and id must be below
		// colorsToUse.Length.
		particleSystem.startColor = _colors[id];
	}
	
	/* Interface Functions */
	public void OnPaletteChanged(Palette colors)
	{
		_colors.Clear();
		foreach (PaletteColorType c in colorsToUse)
		{
			_colors.Add(colors.GetColor(c));
		}
	}
}
