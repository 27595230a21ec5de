/*
 * Drives the level-up sequence: sets the shield's NextLevel text, starts the GUI colour fade, and
 * plays the animation with a time slow-down unless quick transition mode is on outside attract
 * mode. Intro, Swish and Hit play its sounds, and Hit also spawns smoke and asks an ancestor to
 * shake the camera.
 */
using UnityEngine;

public class LevelUpEffectController : MonoBehaviour {

	public GameObject smokePrefab;
	public GameObject defaultShield;
	
	private bool _attractMode = false;
	
	private TextMesh __levelIndicator;
	private GameGUIManager __GUIManager;
	
	public void Intro() {
		Settings<SfxSettings>.Instance.PlaySound("LevelUpStart");
	}

	public void Swish() {
		Settings<SfxSettings>.Instance.PlaySound("Whoosh");
	}
	
	public void Hit() {
		GameObject smoke = (GameObject)Instantiate(smokePrefab, transform.position, smokePrefab.transform.rotation);
		// Matching the layer keeps the smoke visible to the same layer-culled cameras.
		smoke.layer = gameObject.layer;
		
		Settings<SfxSettings>.Instance.PlaySound("LevelUpImpact");
		
		SendMessageUpwards("ShakeCamera", SendMessageOptions.DontRequireReceiver);
	}
	
	public void SetGameMode(GameMode mode) {
		defaultShield.SetActive(true);
	}

	public void SetText(string text) {
		_levelIndicator.text = text;
	}
	
	public void SetAttractMode(bool attractMode) {
		_attractMode = attractMode;
	}
	
	public void PlayLevelUpAnimation(int levelNum) {
		SetLevel(levelNum);
		_GUIManager.PlayLevelUpColorFade(levelNum);
		
		if (!Settings<GameplaySettings>.Instance.isQuickTransitionMode || Settings<GlobalReferenceSettings>.Instance.game.CheckIfAttractMode()) {
			animation.Play();
			Settings<TimeSettings>.Instance.SlowDown();
		}
	}
	
	private void SetLevel(int levelNum) {
		string levelString = levelNum.ToString();
		// Pads values below 10, e.g. 5 becomes 05; values above 99 show xx.
		if (levelNum < 10)
			levelString = "0" + levelString;

		if (levelNum > 99)
			levelString = "xx";
		
		// Reapplies the saved last-played mode when one exists.
		if (PlayerPrefs.HasKey("LastPlayedMode")) {
			SetGameMode((GameMode)PlayerPrefs.GetInt("LastPlayedMode"));
		}
		SetText(levelString);
	}
	
	#region Helper Properties
	private GameObject GetActiveShield() {
		return defaultShield;
	}
	
	private TextMesh _levelIndicator {
		get {
			if (__levelIndicator == null) {
				// Found once on first use and then cached; requires a child named NextLevel.
				__levelIndicator = GetActiveShield().transform.Find("NextLevel").GetComponent<TextMesh>();
			}
			return __levelIndicator;
		}
	}
	
	private GameGUIManager _GUIManager {
		get {
			if (__GUIManager == null) {
				// Looked up lazily from the global settings and cached.
				__GUIManager = Settings<GlobalReferenceSettings>.Instance.game.guiManager;
			}
			return __GUIManager;
		}
	}
	#endregion
}
