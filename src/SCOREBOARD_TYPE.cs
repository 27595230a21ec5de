/// <summary>
/// The score boards a result screen or the scoreboard modal can show.
/// </summary>
public enum SCOREBOARD_TYPE
{
	LOCAL,
	LOCAL_COMBO,
	RECENT,
	RECENT_COMBO,
	STEAM_GLOBAL,
	STEAM_FRIENDS,
	GC_GLOBAL,
	GC_GLOBAL_COMBO,
	GC_FRIENDS
}
