using UnityEngine;
using ManagedSteam;
using ManagedSteam.CallbackStructures;

public class SteamInitializer : MonoBehaviour {
	public Steamworks works;

	private bool statsRequested;

	/// <summary>
	/// Destroys itself on platforms other than Steam, so the checks in Update are only a guard.
	/// </summary>
	private void Start() {
		// if we aren't using Steam, destroy this and return
        if (Settings<LeaderboardSettings>.Instance.currentPlatform != LEADERBOARD_PLATFORM.STEAM) {
            DestroyImmediate(gameObject);
            return;
        }

		// we should be using steam, so make sure Steamworks are enabled
		works.enabled		= true;
		// flag to see if we have last requested stats (to prevent duplicate requests)
		statsRequested		= false;
        Settings<LeaderboardSettings>.Instance.LoadLeaderboards();
	}

	private void Update() {
		// we're not using Steam, don't do anything
        if (Settings<LeaderboardSettings>.Instance.currentPlatform != LEADERBOARD_PLATFORM.STEAM)
            return;

		if(steam != null && steam.IsSteamRunning() && steam.IsAvailable && !statsRequested) {
			// Request stats if we haven't done so
			statsRequested			= true; // flag we have made the request
			// add a callback when we recieve stats from steam
			stats.UserStatsReceived += new CallbackEvent<UserStatsReceived>(SteamStatsRecieved);
			stats.RequestCurrentStats();
		}
	}

	private void SteamStatsRecieved(UserStatsReceived value) {
		// Only a Fail result brings about a new request on the next Update; any other result is
		// treated as done.
		if(value.Result == ManagedSteam.SteamTypes.Result.Fail) {
			// we didn't finish, redo current stats!
			statsRequested		= false;
			return;
		}
	}

	private ManagedSteam.Steam steam {
		get { return Steamworks.SteamInterface; }
	}

	private IStats stats {
		get { return Steamworks.SteamInterface.Stats; }
	}
}
