using UnityEngine;

/// <summary>
/// One colour scheme. Every slot is taken from the three game colours, so a palette that sets only
/// those (the invincibility palette) colours everything.
/// </summary>
[System.Serializable]
public class Palette
{
	public Color gamePrimary;
	public Color gameSecondary;
	public Color gameTertiary;

	/// <summary>
	/// Player1 / Player2 are the primary / secondary colour. NormalColorN takes game colour N mod 3,
	/// as it is for N 0-2, halfway to black for 3-5 and halfway to white for 6-8; alpha is kept.
	/// </summary>
	public Color GetColor(PaletteColorType type)
	{
		if (type == PaletteColorType.Player1)
		{
			return gamePrimary;
		}
		if (type == PaletteColorType.Player2)
		{
			return gameSecondary;
		}

		int n = type - PaletteColorType.NormalColor0;
		Color c = n % 3 == 0 ? gamePrimary : (n % 3 == 1 ? gameSecondary : gameTertiary);
		Color shade = c;
		if (n >= 6)
		{
			shade = Color.Lerp(c, Color.white, 0.5f);
		}
		else if (n >= 3)
		{
			shade = Color.Lerp(c, Color.black, 0.5f);
		}
		return new Color(shade.r, shade.g, shade.b, c.a);
	}
}
