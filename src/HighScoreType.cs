/// <summary>
/// Which board a result made it onto; None is 0, the value of a field never set.
/// </summary>
public enum HighScoreType
{
	None = 0,
	High,
	Friends,
	PersonalBest,
	Pending
}
