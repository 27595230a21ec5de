/// <summary>
/// Kind of level. Normal must stay 0: a value above 0 is a special level with a warning banner,
/// and fields left unset read as Normal. The names are shown to the player and build board ids.
/// </summary>
public enum LevelType
{
	Normal = 0,
	Flash,
	Flood,
	Acceleration,
	Minefield,
	Reaction,
	Pro,
	Power,
	PopStar
}
