using UnityEngine;
using System;
using System.Collections.Generic;


using System.Xml.Serialization;
using System.Text;

using ManiaGauntlet;
using ManiaGauntlet.Upgrade;

using ManagedSteam;

[ExecuteInEditMode]
public class ProfileManager : MonoBehaviour {

	//***********************************************//
    //** Current Player Acess ***********************//
	//***********************************************//	
    /// <summary>
    /// The index of the current Player Profile
    /// </summary>
	private static int _activeProfileIndex = -1;

    /// <summary>
    /// Returns the active profile, choosing the first one when none has been picked yet. When the
    /// list is empty a new profile is created first, so index 0 always exists on return.
    /// </summary>
    public static PlayerProfile GetCurrentProfile() {
		/// if no profile has been set up
        if (_activeProfileIndex == -1) {
			// if there are no profiles, create one!
			if (profiles.Count == 0)
				CreateNewProfile();
			
			// set profile to first profile
			_activeProfileIndex = 0;
        }

        return profiles[_activeProfileIndex];
    }



    /// <summary>
    /// Profile ids are stored as strings, so the number is matched through its ToString form. When
    /// no id matches, the active index is left as it was.
    /// </summary>
    public static void SetPlayerProfile(int profileId) {
        for (int i = 0; i < profiles.Count; i++) {
            if (profiles[i].id == profileId.ToString()) {
                _activeProfileIndex = i;
                return;
            }
        }

        Debug.LogError("COULDNT FIND PROFILE ID: " + profileId);
    }



	//***********************************************//
    //** Profile Management *************************//
	//***********************************************//
    private static List<PlayerProfile> _profiles;
    /// <summary>
    /// Hands out ids from a counter kept in PlayerPrefs, which only ever goes up. A profile that
    /// has been removed never gets its id reused: after ids 0 and 1 the next one is 2, even if the
    /// list is empty.
    /// </summary>
    public static PlayerProfile CreateNewProfile() {
        if (_profiles == null)
            CreateAndLoadProfiles();

        if (!PlayerPrefs.HasKey("PLAYER_PROFILE_INDEX"))
            PlayerPrefs.SetInt("PLAYER_PROFILE_INDEX", 0);

        PlayerProfile newProfile = new PlayerProfile();
        int profileId = PlayerPrefs.GetInt("PLAYER_PROFILE_INDEX");
        newProfile.id = profileId.ToString();

		// if you want to debug products
        if (Settings<DebugSettings>.Instance.useBJDebugProducts) {
            Debug.Log(" Using BJ Debug Products (nothing specified yet ). ");
        } 
		// otherwise add free products to the new profile
		else {
			// adds the free beginner products to the new profile
			Product[] freeProducts	= Settings<ProductSettings>.Instance.GetFreeProducts();
			foreach(Product free in freeProducts) {
				newProfile.AddProduct(free, true);
			}
			
		}

        // The counter is bumped before the profile is added. The new index is not written to disk
        // here; that only happens when PlayerPrefs are saved.
        PlayerPrefs.SetInt("PLAYER_PROFILE_INDEX", profileId + 1);
        _profiles.Add(newProfile);

        return newProfile;
    }

    // the list of all profiles
    public static List<PlayerProfile> profiles {
        get {
            if (_profiles == null) {
                CreateAndLoadProfiles();
            }

            return _profiles;
        }
    }



    /// <summary>
    /// The number of profiles and their ids come from PlayerPrefs, and each profile is then loaded
    /// from whichever store the current platform points to. With a count of zero, profile "0" is
    /// tried in the cloud so that a fresh install can pick up an earlier save.
    /// </summary>
    private static void CreateAndLoadProfiles() {
        int profileCount = PlayerPrefs.GetInt("PLAYER_PROFILE_COUNT");
        _profiles = new List<PlayerProfile>();

        // no profiles saved locally, try loading the first one from the cloud
        if (profileCount == 0) {
			// if connected and logged into Steam AND Steam cloud is enabled for the game AND Steam cloud is enabled for the user
			//	LOAD THIS
			if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.STEAM && steam != null && steam.IsAvailable && steam.IsSteamRunning() && steam.Cloud.IsEnabledForApplication() && steam.Cloud.IsEnabledForAccount()) {
				PlayerProfile pp = LoadProfile(PlayerProfileStorageProvider.Steam, "0");
				if (pp != null && steam.Cloud.Exists("profile0.dat"))
                    _profiles.Add(pp);
			}
			// if connected and logged into iCloud
			//	LOAD THIS
			else if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.GAMECENTER) {
                PlayerProfile pp = LoadProfile(PlayerProfileStorageProvider.GameCenter, "0");
                if (pp != null)
                    _profiles.Add(pp);
			}
        }

        // load every saved profile from the current platform
        for (int i = 0; i < profileCount; i++) {
            // The Steam branch needs every Steam and cloud check to pass; otherwise the profile
            // falls back to local storage.
            string playerId = PlayerPrefs.GetString("PLAYER_PROFILE_INDEX_VALUE_" + i);
			// steam is available and connected
			if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.STEAM && steam != null && steam.IsAvailable && steam.IsSteamRunning() && steam.Cloud.IsEnabledForApplication() && steam.Cloud.IsEnabledForAccount()) {
				PlayerProfile pp = LoadProfile(PlayerProfileStorageProvider.Steam, playerId);
				
				// A profile that fails to load (null) is left out, as in the first-run path above.
				if (pp != null)
					_profiles.Add(pp);
			}
			// otherwise if connected and logged into iCloud, LOAD IT
			else if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.GAMECENTER) {
				PlayerProfile pp = LoadProfile(PlayerProfileStorageProvider.GameCenter, playerId);

				_profiles.Add(pp);
			}
			// otherwise we're not connected to apple or steam, so LOAD LOCALLY
			else {
				PlayerProfile pp = LoadProfile(PlayerProfileStorageProvider.Local, playerId);
				
				_profiles.Add(pp);
			}
        }
    }



    /// <summary>
    /// The profile count and id list always go to PlayerPrefs, whatever the store. That way the
    /// next load can find every profile by its index.
    /// </summary>
    public static void SaveProfiles() {
        if (_profiles == null)
            CreateAndLoadProfiles();

        PlayerPrefs.SetInt("PLAYER_PROFILE_COUNT", _profiles.Count);
        for (int i = 0; i < _profiles.Count; i++) {
            PlayerProfile pp = _profiles[i];
            PlayerPrefs.SetString("PLAYER_PROFILE_INDEX_VALUE_" + i, pp.id);
			// steam is available and connected AND Steam Cloud is allowed for this game AND allowed for user
			if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.STEAM && steam != null && steam.IsAvailable && steam.IsSteamRunning() && steam.Cloud.IsEnabledForApplication() && steam.Cloud.IsEnabledForAccount()) {
				SaveProfile(PlayerProfileStorageProvider.Steam, pp);
			}
			// otherwise it's connected and logged into iCloud
			else if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.GAMECENTER) {
				SaveProfile(PlayerProfileStorageProvider.GameCenter, pp);
			}
			// otherwise we're not connected to apple or steam, so SAVE LOCALLY
			else {
				SaveProfile(PlayerProfileStorageProvider.Local, pp);
			}
        }
    }

    public static PlayerProfile LoadProfile(PlayerProfileStorageProvider provider, string id) {
        return GetProviderStorage(provider).LoadProfile(id);
    }

    public static bool SaveProfile(PlayerProfileStorageProvider provider, PlayerProfile profile) {
        return GetProviderStorage(provider).SaveProfile(profile);
    }

    /// <summary>
    /// Gets the provider storage.
    /// </summary>
    /// <returns>The provider storage.</returns>
    /// <param name="provider">Provider.</param>
    public static IProfileStorage GetProviderStorage(PlayerProfileStorageProvider provider) {
        IProfileStorage storage = null;
        switch (provider) {
            case PlayerProfileStorageProvider.Local:
                storage = new LocalProfileStorage();
                break;
		case PlayerProfileStorageProvider.GameCenter:
			storage = new GameCenterProfileStorage();
			break;
		case PlayerProfileStorageProvider.Steam:
			storage = new SteamProfileStorage();
			break;
        }
        
        return storage;
    }



    //***********************************************//
    //** Settings ***********************************//
    //***********************************************//
    public static void ResetProfiles() {
        profiles.Clear();
        _activeProfileIndex = -1;
        SaveProfiles();
        CreateNewProfile();
        SaveProfiles();
    }





    //***********************************************//	
    //** Steam Connect ******************************//
	//***********************************************//
    private static ManagedSteam.Steam steam {
        get { return Steamworks.SteamInterface; }
    }
	
}
