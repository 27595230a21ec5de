/*
 * Entry points for starting play. StartGame, StartChallenge and the callbacks run through a HUD
 * sequence first. The matching callback then resets the level and starts the normal game, the
 * tutorial or a challenge. The tutorial replaces the normal start while the current profile has
 * showTutorial set. StartChallenge stores the challenge type because the callback takes no
 * arguments.
 */
using UnityEngine;

public class GameStarter : MonoBehaviour {
	private GameManager _game { get { return Settings<GlobalReferenceSettings>.Instance.game; } }
	private AttractMode _attractMode { get { return _game.attractMode; } }
	private PlayerProfile _profile { get { return ProfileManager.GetCurrentProfile(); } }
	
	private LevelType _nextChallenge;
	
	public void StartGame() {
		bool showTut = ProfileManager.GetCurrentProfile().showTutorial;
		
		if (showTut) {
			Settings<GlobalHudSettings>.Instance.PlayTransitionSequence(StartTutorialCallback);
		}
		else {
			// The normal start shows the level-up for the profile's start level, while a challenge
			// always shows level 1.
			Settings<GlobalHudSettings>.Instance.DoGameStartSequence(StartGameCallback, -1);
		}
	}
	
	public void StartChallenge(LevelType type) {
		_nextChallenge = type;
		Settings<GlobalHudSettings>.Instance.DoGameStartSequence(StartChallengeCallback, 1);
	}
	
	public void StartGameCallback() {
		Settings<GlobalHudSettings>.Instance.PlayLevelUpSequence(_profile.GetStartLevel());
		_game.ResetLevelCompletely();
		_game.StartGameNormally();
	}
	
	public void StartTutorialCallback() {
		_game.ResetLevelCompletely();
		_game.DoTutorial();
	}
	
	public void StartChallengeCallback() {
		Settings<GlobalHudSettings>.Instance.PlayLevelUpSequence(1);
		_game.ResetLevelCompletely();
		_game.DoChallenge(_nextChallenge);
	}
}
