using UnityEngine;

/// <summary>
/// Applies the profile vsync value to QualitySettings each frame so changes from the settings
/// switch take effect at once.
/// </summary>
public class VSyncController : MonoBehaviour {

	public int defaultValue;
	
	// Use this for initialization
	void Start () {
		UpdateVSyncSettings();
	}
	
	// Update is called once per frame
	void Update () {
		UpdateVSyncSettings();
	}
	
	private void UpdateVSyncSettings() {
		QualitySettings.vSyncCount = ProfileManager.GetCurrentProfile().vsync;
	}
}
