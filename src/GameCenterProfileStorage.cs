using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Game center profile storage.
/// </summary>
public class GameCenterProfileStorage : IProfileStorage {
    /// <summary>
    /// Loads the profile.
    /// </summary>
    /// <returns>The profile.</returns>
    /// <param name="id">Identifier.</param>
    public PlayerProfile LoadProfile(string id) {
        // Holds no real data; it hands back a blank profile that carries only the requested id.
        PlayerProfile profile = new PlayerProfile();
        profile.id = id;
        return profile;
    }



    /// <summary>
    /// Saves the profile.
    /// </summary>
    /// <returns><c>true</c>, if profile was saved, <c>false</c> otherwise.</returns>
    /// <param name="profile">Profile.</param>
    public bool SaveProfile(PlayerProfile profile) {
        // Nothing is stored; this always reports failure.
        return false;
    }
}
