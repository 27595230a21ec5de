using ManagedSteam;
using ManagedSteam.SteamTypes;
using UnityEngine;

/// <summary>
/// The Steam platform's part of the scenes: the board platform the host chooses (--steam) and the menu's Steam
/// object, the plug-in's Steamworks component (disabled, as in the scene file) with the SteamInitializer that
/// enables it on the Steam platform and removes the object on any other; and the Steam client the host runs
/// beside the game for --steam.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Set by the host's --steam option: LeaderboardSettings.currentPlatform of the settings built with the menu.
	/// </summary>
	public static LEADERBOARD_PLATFORM platform = LEADERBOARD_PLATFORM.LOCAL;

	/// <summary>
	/// Host side (--steam): the Steam platform, and a running Steam client signed in as ROSE, with two friends and
	/// a stranger on the Normal mode's board (score and combo).
	/// </summary>
	public static void StartSteam()
	{
		platform = LEADERBOARD_PLATFORM.STEAM;
		Steam steam = new Steam(new SteamID(76561190000000001UL), "ROSE");
		string[] names = { "IVY", "OAK", "ELM" };
		for (int i = 0; i < names.Length; i++)
		{
			SteamID user = new SteamID(76561190000000002UL + (ulong)i);
			steam.Friends.AddUser(user, names[i], i < 2);
			steam.Stats.SetLeaderboardScore("HighScore", user, 300000 * (3 - i), 40 - 10 * i);
		}
		Steamworks.runningClient = steam;
	}

	/// <summary>
	/// Menu: the Steam object.
	/// </summary>
	static void SteamObjects()
	{
		SteamInitializer initializer = Add<SteamInitializer>("Steamworks");
		initializer.works = initializer.gameObject.AddComponent<Steamworks>();
		initializer.works.enabled = false;
	}
}
