/// <summary>
/// Slot of a palette. Player1 and Player2 are the two player colours; NormalColorN is game colour
/// N mod 3 (primary, secondary, tertiary) as it is (0-2), darkened (3-5) or lightened (6-8). Stored
/// as ints in inspector data: append new values at the end only.
/// </summary>
public enum PaletteColorType
{
	Player1,
	Player2,
	NormalColor0,
	NormalColor1,
	NormalColor2,
	NormalColor3,
	NormalColor4,
	NormalColor5,
	NormalColor6,
	NormalColor7,
	NormalColor8
}
