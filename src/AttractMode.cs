/*
 * Runs a self-playing demo of the game. StartAttractMode sets up the GUI, picks the level,
 * restarts the game and hands the cursor to autopilot, then starts RunAttractLoop. Each pass of
 * that loop picks a target, switches the player colour to match it, steers the cursor onto it,
 * clicks and spawns an absorber there. Separately, UpdateAttractMode, called from outside, drives
 * a small state machine. In Play it checks for a level advance and ticks enemy spawn timers; in
 * Reprieve it waits out the reprieve and then returns to Play. StopAttractMode undoes all of this.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class AttractMode : MonoBehaviour {
	public GameManager game;
	public Transform pillContainer;
	public Player player;
	public int startLevel;
	public float autopilotLerpSpeed;
	/// <summary>
	/// Upper bound of the random pause after each hit attempt; every hit rewrites it to
	/// slowHitDelay or fastHitDelay, depending on how many pills are on screen.
	/// </summary>
	public float currentHitDelay;
	public float slowHitDelay;
	public float fastHitDelay;
	/// <summary>
	/// Targets whose local y is above this are not hit yet; the loop waits for them to fall into
	/// range.
	/// </summary>
	public float hitHeight;
	public float timeout;
	/// <summary>
	/// Chance per attempt, rolled once, of first looking for a powerup and also allowing tablets;
	/// 0.05 means about one attempt in twenty.
	/// </summary>
	public float chanceOfHittingSpecialItem = 0.05f;

	/// <summary>
	/// Seconds spent in the current Reprieve; it is zeroed on entry so each reprieve lasts the full
	/// duration.
	/// </summary>
	private float _reprieveTime;
	private Enemy[] _enemies;
	private List<Enemy> __enemiesList;
	private GameState _currentState = GameState.Unloaded;

	/// <summary>
	/// The getter turns a null backing list into a new empty list, so a null assigned through the
	/// setter reads back as empty.
	/// </summary>
	private List<Enemy> _enemiesList {
		get {
			if(__enemiesList == null) __enemiesList = new List<Enemy>();
			return __enemiesList;
		}
		set {
			__enemiesList = value;
		}
	}
	/// <summary>
	/// These pass-throughs read GameManager on every access, so they always reflect its current
	/// parts and level.
	/// </summary>
	private int _currentLevel { get { return game.currentLevel; }}
	private LockedCursorMover _cursor { get { return game.cursor; }}
	private LevelController _levels { get { return game.levels; }}
	private GameplayController _gameplay { get { return game.gameplay; }}
	private GameGUIManager _guiManager { get { return game.guiManager; }}
	private ScoreManager _scoreManager { get { return game.scoreManager; }}
	private GameSettings _gameSettings { get { return GameSettings.getSettings(); }}
	private ProgressionSettings _progressionSettings { get { return game.progressionSettings; }}

	/// <summary>
	/// Once gameplay reports the pill target reached, the demo moves on a level and pauses in
	/// Reprieve, the same way a real level-up does.
	/// </summary>
	private void CheckForLevelAdvance() {
		if (game.gameplay.CheckIfNumPillsReached()) {
			AdvanceLevel();
			ChangeGameState(GameState.Reprieve);
		}
	}
	
	/// <summary>
	/// The level number is set first so that PrepareForNewLevel and ResetLevel work with the new
	/// level's settings.
	/// </summary>
	private void AdvanceLevel() {
		_levels.SetLevel(_currentLevel + 1);
		// pass pill enemy spawn settings off to gameplay
		_gameplay.PrepareForNewLevel();
		_levels.ResetLevel();
	}	
	
	/// <summary>
	/// Accumulates frame time, e.g. with reprieveDuration 3 the state flips back to Play on the
	/// first frame after 3 seconds have passed.
	/// </summary>
	private void UpdateReprieveTime() {
		_reprieveTime += Time.deltaTime;
		if (_reprieveTime > _gameSettings.reprieveDuration) {
			// go back to main game
			ChangeGameState(GameState.Play);
		}
	}
	
	/// <summary>
	/// Reprieve is the only state with an entry action.
	/// </summary>
	private void ChangeGameState(GameState state) {
		_currentState = state;
		switch (_currentState) {
			case GameState.Reprieve:
				_reprieveTime = 0;
				break;
		}
	}

	public void UpdateAttractMode() {
		
		// Unloaded matches no case, so calls made after StopAttractMode do nothing.
		switch (_currentState) {
		case GameState.Play:
			CheckForLevelAdvance();
			_gameplay.CheckEnemySpawnTimers();
			
			break;
		case GameState.Reprieve:
			UpdateReprieveTime();
			break;
		}
	}

	public int GetAttractModeStartLevel() {
		// Falls back to level 1 when startLevel is past the last level, e.g. startLevel 12 with 10
		// levels gives 1.
		return (startLevel > _progressionSettings.numLevels) ? 1 : startLevel;
	}

	public void StartAttractMode() {
		_guiManager.TurnGreyscaleOff();
		_guiManager.SetAttractMode(true);
		ChangeGameState(GameState.Play);
		_levels.SetLevel(GetAttractModeStartLevel());

		game.DoRestartAttractMode();  //This has to go after SetLevel otherwise game stats will be tracked for scoring
		_cursor.ActivateAutoPilot();
				
		// Unity stops a coroutine by name only if it was started by name. Stopping both before
		// starting again keeps a second StartAttractMode from running two loops.
		StopCoroutine("RunAttractLoop");
		StopCoroutine("DestroyBottomMostPill");
		StartCoroutine("RunAttractLoop");
	}

	public void StopAttractMode() {
		ChangeGameState(GameState.Unloaded);
		_guiManager.SetAttractMode(false);
		ResetStats();
		_cursor.DeactivateAutoPilot();
		StopCoroutine("RunAttractLoop");
		StopCoroutine("DestroyBottomMostPill");
	}

	/// <summary>
	/// A death during the demo restarts the demo instead of ending a game.
	/// </summary>
	public void ReportDeath() {
		game.RestartAttractMode();
	}
	
	/// <summary>
	/// Runs until stopped by name. Each pass waits for the whole hit attempt to finish, then pauses
	/// for a random 0 to currentHitDelay seconds.
	/// </summary>
	IEnumerator RunAttractLoop() {
		while (true) {
			yield return StartCoroutine("DestroyBottomMostPill");
			yield return new WaitForSeconds(Random.Range(0, currentHitDelay));
		}
	}
	
	IEnumerator DestroyBottomMostPill()
	{
		// Takes a fresh snapshot of the on-screen pills for each attempt.
		_enemiesList = game.GetAllOnScreenPills();
		Transform newTarget = null;
		
		// One roll decides both the powerup search and whether tablets may be picked below.
		bool shouldHitSpecialItem = Random.value < chanceOfHittingSpecialItem;
		if (shouldHitSpecialItem) newTarget = FindPowerups();
		
		int colorID = 0;
		if (newTarget == null) {
			if (_enemiesList == null || _enemiesList.Count == 0) yield break;
			
			Enemy selectedEnemy = null;
			// Takes the first eligible entry in list order. Anti-powerups are never picked, and
			// tablets only on a special roll; otherwise the first ordinary pill wins.
			for (int i=0;i<_enemiesList.Count;i++) {
				if (_enemiesList[i].isAntiPowerup) continue;
				if (_enemiesList[i].isTablet) {
					if (shouldHitSpecialItem) {
						selectedEnemy = _enemiesList[i];;
						break;
					}
				}
				else {
					selectedEnemy = _enemiesList[i];
					break;
				}
			}
			
			if (selectedEnemy == null) yield break;
			
			newTarget = selectedEnemy.transform;
			colorID = selectedEnemy.colorId;
			
			// Only pill targets get a colour match; for powerups colorID stays 0 and the player
			// keeps its colour. The 0.1 s wait lets the change take effect before the aim begins.
			if (player.colorId != colorID)
			{
				player.GetComponent<Player>().ChangeColor();
				yield return new WaitForSeconds(0.1f);
			}
		}
		
		// Targets gone during the colour change wait, or still above hitHeight, are skipped this
		// round; the next loop pass picks again.
		if (newTarget == null || newTarget.localPosition.y > hitHeight) yield break;
		
		// Sets the pause after this hit: e.g. 3 pills on screen use slowHitDelay, while 5 or more
		// use fastHitDelay.
		if (_enemiesList.Count < 5) currentHitDelay = slowHitDelay;
		else currentHitDelay = fastHitDelay;
		
		_cursor.SendMessage("SwitchTarget", newTarget, SendMessageOptions.DontRequireReceiver);
		// Distance is measured in the XY plane, since the cursor point borrows the target's z. The
		// cursor must come within 1.5 units, and the check runs once per frame.
		while (Vector3.Distance(newTarget.position, new Vector3(_cursor.transform.position.x, _cursor.transform.position.y, newTarget.position.z)) > 1.5f) {
			yield return 0;
			// Gives up if the target object is destroyed while the cursor is still travelling.
			if (newTarget == null) yield break;
		}
		_cursor.SendMessage("InputMouseClicked");
		// Random.onUnitSphere lies on the sphere's surface, so the absorber lands exactly one unit
		// from the target centre; colorID is the pill's colour, or 0 for a powerup.
		game.SpawnAbsorber(newTarget.position + Random.onUnitSphere, colorID);
		
		_cursor.SendMessage("SwitchToNoTarget", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Returns the first child powerup that is neither an anti-powerup nor a Gunship, or null when
	/// there is none.
	/// </summary>
	private Transform FindPowerups() {
		Powerup[] powerups = pillContainer.GetComponentsInChildren<Powerup>();
		
		if (powerups.Length > 0) {
			foreach (Powerup p in powerups) {
				if (!p.isAntiPowerup && p.type != PowerupType.Gunship) return p.transform;
			}
		}
		
		return null;
	}
	
	public void ResetStats() {
		_scoreManager.ResetStats();
	}
}
