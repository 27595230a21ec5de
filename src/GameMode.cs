/// <summary>
/// Game mode shown by the level indicators.
/// </summary>
public enum GameMode
{
	COLLEGE
}
