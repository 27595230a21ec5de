/// <summary>
/// Where scores are kept: the local XML boards, Steam or Game Center.
/// </summary>
public enum LEADERBOARD_PLATFORM
{
	LOCAL,
	STEAM,
	GAMECENTER
}
