using UnityEngine;

/// <summary>
/// A place where player profiles are loaded and saved (PlayerPrefs, Steam Cloud, Game Center).
/// </summary>
public interface IProfileStorage
{
	PlayerProfile LoadProfile(string id);
	bool SaveProfile(PlayerProfile profile);
}
