/*
 * On scene start, sets the HUD overlay to full, starts music and lowers background loading
 * priority. It then loads the "Game" scene additively, waits for the load to finish and for
 * GlobalReferenceSettings to expose a GameManager, and only then calls DoAttractMode, so the game
 * is never used before it exists.
 */
using UnityEngine;
using System.Collections;

public class AttractModeStarter : MonoBehaviour {		
	GameManager _game { get { return Settings<GlobalReferenceSettings>.Instance.game; } }
	
	void Start() {
		StartCoroutine(LoadLevelAndStartAttractMode());
	}
	
	IEnumerator LoadLevelAndStartAttractMode() {
		Settings<GlobalHudSettings>.Instance.SetOverlayMode(OverlayMode.Full);
		Settings<MusicSettings>.Instance.StartMusic();
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		
		// load game level
		AsyncOperation load = Application.LoadLevelAdditiveAsync("Game");
		
		// wait
		while (!load.isDone) yield return null;
		
		// wait until game is initted
		while (_game == null) yield return null;
		
		// start the game
		_game.DoAttractMode();
	}
}
