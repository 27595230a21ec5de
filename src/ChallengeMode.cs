/*
 * Runs a challenge as a small state machine that the caller ticks through UpdateState.
 * StartChallenge loads challenge level 1 of the type given to SetType and enters Setup, which
 * passes through LevelStart on the way to Play. Clearing a level enters Reprieve and a death
 * enters PlayerDeath; both return toward play once _modeTimer passes _modeTime. Finishing the last
 * level, or a game over, switches to Unloaded, which UpdateState ignores, and plays a transition
 * with StopChallenge as its callback. Gameplay subsystems are reached through game, so it must be
 * assigned before any call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChallengeMode : MonoBehaviour 
{	
	public GameManager game;
	public MenuActionPair challengeOverMenu;
	
	/// <summary>
	/// Unloaded matches no case in UpdateState, so the mode does nothing before StartChallenge and
	/// after the challenge ends.
	/// </summary>
	private GameState _currentState = GameState.Unloaded;
	/// <summary>
	/// Seconds spent in the current state. ChangeGameState zeroes it, and the timed states compare
	/// it with _modeTime.
	/// </summary>
	private float _modeTimer = 0;
	private float _modeTime = 0;
	private LevelType _type;
	/// <summary>
	/// Clock for CheckIfComboResetAllowed. It runs apart from _modeTimer and is not reset by state
	/// changes.
	/// </summary>
	private float _clickSpamTime = 0;
	private float _clickSpamTimer = 0;
	
	private int _currentLevel { get { return game.currentLevel; } }
	
	private PlayerProfile 		_profile 		{ get { return ProfileManager.GetCurrentProfile(); } }
	
	private ComboController 	_combos 		{ get { return game.combos; } }
	private EnemyController 	_enemies 		{ get { return game.enemies; } }
	private GameplayController 	_gameplay 		{ get { return game.gameplay; } }
	private InputController		_inputs			{ get { return game.inputs; } }
	private LevelController		_levels			{ get { return game.levels; } }
	private PlayerLives			_lives			{ get { return game.lives; } }
	private ScoreController		_scores			{ get { return game.scores; } }
	private GameGUIManager		_guiManager		{ get { return game.guiManager; } }
	private PowerupManager		_powerups 		{ get { return game.powerups; } }
	private ScoreManager		_scoreManager 	{ get { return game.scoreManager; } }
	
	private GameplaySettings 	_gameplaySettings 	{ get { return Settings<GameplaySettings>.Instance; } }
	private GlobalHudSettings 	_hudSettings 		{ get { return Settings<GlobalHudSettings>.Instance; } }
	private ProgressionSettings _progressionSettings 	{ get { return Settings<ProgressionSettings>.Instance; } }
	private SfxSettings 		_sfxSettings 			{ get { return Settings<SfxSettings>.Instance; } }
	
	public void SetType(LevelType type)
	{
		_type = type;
	}
	
	public void StartChallenge()
	{
		// Level 1 is set before Setup so that the start animation sees level 1 and fires the
		// level-start event instead of skipping it.
		_levels.SetChallengeLevel(1, _type);
		ChangeGameState(GameState.Setup);
		
		_scoreManager.StartScoreTracking();
		_scoreManager.ReportLevelUp(1);
		_scoreManager.ReportCurrentLives(_lives.currentLives);
		
		game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.StartGame);
	}
	
	public void DoGamePlay()
	{
		ChangeGameState(GameState.Play);
	}
	
	public void StopChallenge()
	{
		_scoreManager.LogChallengeScoreData();
		
		// BroadcastMessage reaches this GameObject and its children. DontRequireReceiver avoids an
		// error when none has KillEnemies.
		BroadcastMessage("KillEnemies", SendMessageOptions.DontRequireReceiver);
		_enemies.DeactivateEnemies();
		
		_hudSettings.ShowCursor();
		
		_hudSettings.SetMenuMode();
		_hudSettings.LaunchModal(null, challengeOverMenu.GetMenuNode());
		
		_guiManager.GameOver();
		_guiManager.HideGameCursor();
		_guiManager.TurnGreyscaleOff();
		_guiManager.DeactivateGUIElements();
	}
	
	public void ReportDeath()
	{
		_guiManager.ShakeCamera();
	
		var noDeath = _progressionSettings.noDeath;
		// True when a life will remain after this one; for example, 2 lives gives true and 1 gives
		// false. With noDeath it is always true.
		var stillLives = noDeath ? true : game.lives.currentLives > 1;
		
		_guiManager.DeathEffects(stillLives, false);
		_combos.ResetCombo(false);
		_powerups.ResetPowerupEffects();
		game.DestroyAllEnemies(false);
		
		_sfxSettings.PlaySound("LoseLife");
		
		// With noDeath the effects play, but no life is lost and the state does not change.
		if (_progressionSettings.noDeath)
		{
			return;
		}
		
		game.lives.LoseLife();
		
		ChangeGameState(GameState.PlayerDeath);
	}
	
	public void UpdateState()
	{		
		switch (_currentState)
		{
			case GameState.LevelStart:
				//do nothing
				break;
			case GameState.Play:
				// Pause input is read before the paused check, so the rest of the Play work is
				// skipped whenever the game reports being paused.
				if (_inputs.CheckForPauseInput()) game.Pause();
				if (game.CheckIfGamePaused()) break;
				CheckForLevelAdvance();
				
				_gameplay.CheckEnemySpawnTimers();
				_gameplay.CheckPowerupEmission();
				
				if (_gameplay.CheckForGameOver())
				{
					FailChallenge();
				}
				
				_gameplay.UpdateTimers();
				break;
			// After the death delay, play resumes directly without a level-start sequence.
			case GameState.PlayerDeath:
				if (_modeTimer > _modeTime)
				{
					ChangeGameState(GameState.Play);
				}
				
				break;
			case GameState.Reprieve:
				if (_modeTimer > _modeTime)
				{
					// LevelStart is set before the animation so that, above level 1, the
					// DoGamePlay call inside it moves straight on to Play.
					ChangeGameState(GameState.LevelStart);
					DoLevelStartAnimation();
				}
				break;
			case GameState.Setup:
				//do nothing
				break;
		}
		
		_modeTimer += Time.deltaTime;
		
		UpdateClickSpamTime();
	}
	
	/// <summary>
	/// Sets the state, loads the length of timed states, and zeroes _modeTimer last. States without
	/// a case keep the old _modeTime, which only timed states read.
	/// </summary>
	private void ChangeGameState(GameState newState)
	{
		_currentState = newState;
		
		switch (newState)
		{
			case GameState.LevelStart:
				_modeTime = _levels.startAnimationDelayTime;
				break;
			case GameState.PlayerDeath:
				_modeTime = _levels.GetChallengeDeathTime();
				break;
			case GameState.Reprieve:
				_modeTime = _levels.GetTotalReprieveTime();
				StartClickSpamTimer();
				_gameplay.ResetEmissionTimers();
				break;
			// The nested call leaves the state at LevelStart with its delay. The level-start
			// coroutine started just before is handed DoGamePlay as its callback.
			case GameState.Setup:
				_gameplay.ResetEmissionTimers();
				DoLevelStartAnimation();
				ChangeGameState(GameState.LevelStart);
				break;
		}
		
		_modeTimer = 0.0f;
	}
	
	private void DoLevelStartAnimation()
	{
	 	if (_currentLevel > 1)
		{
			DoGamePlay();
			return;
		}

		StartCoroutine(_levels.FireLevelStartEvent(DoGamePlay));
	}
	
	private IEnumerator DoCompleteChallengeAnimation()
	{
		_enemies.DestroyAllEnemies(true);
		
		_hudSettings.ShowChallengeCompleteWarning();
		
		Settings<TimeSettings>.Instance.ImmediateSlowAndGradualSpeedUp(2.5f);
		
		// This matches the 2.5 s slowdown. WaitForSeconds counts scaled time, so the pause lasts
		// longer in real time while time is slowed.
		yield return new WaitForSeconds(2.5f);
		
		_hudSettings.PlayTransitionSequence(StopChallenge);
	}
	
	private void CheckForLevelAdvance()
	{
		if (_gameplay.CheckIfNumPillsReached())
		{
			// Reprieve is entered before AdvanceLevel so that, on the final level,
			// CompleteChallenge can override it with Unloaded.
			ChangeGameState(GameState.Reprieve);
			AdvanceLevel();
		}
	}

	private void AdvanceLevel()
	{	
		// Records the level just cleared for this level type before the counter moves on.
		_profile.SetBonusLevelDatum(_levels.levelType, _levels.currentLevel);
		
		_guiManager.SpawnLevelStatDisplay(_scores.GetLevelStats(), ReportPointGain);
    	
		// For example, with 10 challenge levels, clearing level 10 gives 11 > 10, so the challenge
		// completes instead of loading another level.
		if (_currentLevel + 1 > _progressionSettings.numChallengeLevels)
		{
			CompleteChallenge();
			return;
		}
		
		_levels.SetChallengeLevel(_currentLevel + 1, _type);
		// _currentLevel reads game.currentLevel again, so this reports whatever level
		// SetChallengeLevel left there.
		_scoreManager.ReportLevelUp(_currentLevel);
		
		_gameplay.PrepareForNewLevel();
		_levels.ResetLevel();
	}
	
	private void CompleteChallenge()
	{
		ReportAchievement(_type);
		if (_combos.currentComboLength > 0) _scoreManager.LogComboLength(_combos.currentComboLength);
    	ChangeGameState(GameState.Unloaded);
		StartCoroutine(DoCompleteChallengeAnimation());
	}
	
	private void FailChallenge()
	{
    	// Unloaded is set first, so UpdateState does nothing while the transition plays.
    	ChangeGameState(GameState.Unloaded);
		_enemies.DestroyAllEnemies(false);
		
		_hudSettings.PlayTransitionSequence(StopChallenge);
	}
	
	private void ReportAchievement(LevelType type)
	{
		// Only these four types fire ChallengeComplete; any other type completes without an
		// achievement event.
		switch (type)
		{
			case LevelType.Flood:
			case LevelType.Acceleration:
			case LevelType.Minefield:
			case LevelType.Reaction:
				Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.ChallengeComplete);
				break;
		}
	}
	
	public void ReportPointGain(int scoreValue)
	{
		_scoreManager.ReportPointGain(scoreValue);
	}
	
	private void StartClickSpamTimer()
	{
		_clickSpamTimer = 0;
		// For example, a 3 s reprieve plus a 0.5 s input delay blocks combo resets for 3.5 s.
		_clickSpamTime = _levels.GetTotalReprieveTime() + _gameplaySettings.reprieveInputDelay;
	}
	
	private void UpdateClickSpamTime()
	{
		// Dividing by timeScale turns scaled frame time back into real time, so slow motion does
		// not stretch the block.
		_clickSpamTimer += Time.deltaTime / Time.timeScale;
	}
	
	private bool CheckIfClickSpamTimeOver()
	{
		return _clickSpamTimer > _clickSpamTime;
	}
	
	private float GetCurrentModeTime()
	{
		return _modeTimer;
	}
	
	public bool CheckIfReprieve()
	{
		return _currentState == GameState.Reprieve;
	}
	
	public bool CheckIfLevelStart()
	{
		return _currentState == GameState.LevelStart;
	}
	
	public bool CheckIfPlay()
	{
		return _currentState == GameState.Play;
	}
	
	/// <summary>
	/// Combo resets are refused during Reprieve and until the click-spam window from the last
	/// reprieve has passed.
	/// </summary>
	public bool CheckIfComboResetAllowed()
	{
		var notInReprieve = !CheckIfReprieve();
		var spamTimerOver = CheckIfClickSpamTimeOver();
		
		return notInReprieve && spamTimerOver;
	}
}
