using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns the palettes (levels, by id; id 0 is white) and the palette on show, and recolours every
/// registered object whenever the shown palette changes.
/// </summary>
public class ColorManager : MonoBehaviour
{
	public static ColorManager instance;

	public Palette[] levels;

	private int _paletteId;
	private Palette _current = new Palette();
	private List<IColorizable> _colorizables = new List<IColorizable>();

	void Awake()
	{
		// Starts on the white palette, which GameGUIManager reads as "nothing coloured yet".
		_paletteId = 0;
		Blend(levels[0], levels[0], 1f);
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// The id of the level palette last faded to; SetColors does not change it.
	/// </summary>
	public int GetPaletteId()
	{
		return _paletteId;
	}

	/// <summary>
	/// The palette on show. It is one object whose colours change in place.
	/// </summary>
	public Palette GetCurrentPalette()
	{
		return _current;
	}

	/// <summary>
	/// Fades from the colours on show to palette paletteId over seconds of real time; a new fade
	/// replaces a running one.
	/// </summary>
	public void FadeToPalette(int paletteId, float seconds)
	{
		_paletteId = paletteId;
		StopAllCoroutines();
		StartCoroutine(Fade(levels[paletteId], seconds));
	}

	/// <summary>
	/// Shows the colours of palette at once.
	/// </summary>
	public void SetColors(Palette palette)
	{
		Blend(palette, palette, 1f);
		NotifyAll();
	}

	public void Register(IColorizable c)
	{
		if (!_colorizables.Contains(c))
		{
			_colorizables.Add(c);
		}
		c.OnPaletteChanged(_current);
	}

	public void Unregister(IColorizable c)
	{
		_colorizables.Remove(c);
	}

	private IEnumerator Fade(Palette target, float seconds)
	{
		Palette start = new Palette();
		start.gamePrimary = _current.gamePrimary;
		start.gameSecondary = _current.gameSecondary;
		start.gameTertiary = _current.gameTertiary;

		float startTime = Time.realtimeSinceStartup;
		float elapsed = 0f;
		while (elapsed < seconds)
		{
			Blend(start, target, elapsed / seconds);
			NotifyAll();
			yield return null;
			elapsed = Time.realtimeSinceStartup - startTime;
		}
		Blend(start, target, 1f);
		NotifyAll();
	}

	/// <summary>
	/// Every slot derives from the three game colours, so blending those blends every slot.
	/// </summary>
	private void Blend(Palette from, Palette to, float t)
	{
		_current.gamePrimary = Color.Lerp(from.gamePrimary, to.gamePrimary, t);
		_current.gameSecondary = Color.Lerp(from.gameSecondary, to.gameSecondary, t);
		_current.gameTertiary = Color.Lerp(from.gameTertiary, to.gameTertiary, t);
	}

	/// <summary>
	/// Works on a copy of the list, since objects may unregister while they are called; destroyed
	/// ones that never unregistered are dropped.
	/// </summary>
	private void NotifyAll()
	{
		foreach (IColorizable c in _colorizables.ToArray())
		{
			if (c is Object && (Object)c == null)
			{
				_colorizables.Remove(c);
				continue;
			}
			c.OnPaletteChanged(_current);
		}
	}
}
