/*
 * Tracks the current level and its cached values, and moves play from one level to the next.
 * Update compares the cached level with ProgressionSettings.currentLevel each frame and reloads
 * the values when they differ, so a level change made there also takes effect here. AdvanceLevel,
 * reached when the gameplay pill count meets the goal, shows stats, steps the level and resets
 * gameplay. It then either completes the course or starts level-end tablets and a reprieve.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelController : MonoBehaviour {

  // +++ Class Vars +++ //

  // Public
  public GameManager game;

  // Private
  private int _levelsPlayedCount;

  private int _currentLevel;
	private LevelType _levelType;

  private LevelValues _currentLevelValues;

  // +++ MonoBehaviour Methods +++ //

  private void Update () {
    CheckIfLevelChanged();
  }

  // +++ Class Methods +++ //

  // Mutators //

  private void CheckIfLevelChanged () {
    if (_progressionSettings.currentLevel != _currentLevel) {
      SetLevelData(_progressionSettings.currentLevel);
    }
  }

  /// <summary>
  /// Uses the challenge value table when the last challenge mode played was Pro. It resets this
  /// type's bonus datum to 0, records the level for Pro, and then reports a possible challenge
  /// unlock.
  /// </summary>
  private void CacheLevelValues (int level) {
  	_levelType = _progressionSettings.GetCurrentLevelType(_levelsPlayedCount);

  	_currentLevel = level;

  	LevelType type = _profile.GetLastChallengeModePlayed();

  	if (type == LevelType.Pro) {
    	_currentLevelValues = _progressionSettings.GetChallengeLevelValues(_currentLevel, _levelType);
  	} else {
    	_currentLevelValues = _progressionSettings.GetLevelValues(_currentLevel, _levelType);
    }

    _profile.SetBonusLevelDatum(_levelType, 0);
    if (_profile.GetLastChallengeModePlayed() == LevelType.Pro) {
      _profile.SetBonusLevelDatum(LevelType.Pro, level);
    }

    ReportAchievement(_levelType);
  }

  /// <summary>
  /// Challenge overload: it always uses challenge values and skips the profile and achievement
  /// updates done by the other overload.
  /// </summary>
  private void CacheLevelValues (int level, LevelType type) {
  	_currentLevel = level;
  	_levelType = type;
    _currentLevelValues = _progressionSettings.GetChallengeLevelValues(_currentLevel, _levelType);
  }

  private void SetLevelData (int level) {
  	// Progression is written first so the next Update sees matching levels and does not reload
  	// again.
  	_progressionSettings.currentLevel = level;
    CacheLevelValues(level);
  }

  private void SetChallengeLevelData (int level, LevelType type) {
    _progressionSettings.currentLevel = level;
    CacheLevelValues(level, type);
  }

  private void ResetLevelVariables () {
    _levelsPlayedCount = 0;
  }

  public void SetLevel (int level) {
    SetLevelData(level);
  }

  public void SetChallengeLevel (int level, LevelType type) {
    SetChallengeLevelData(level, type);
    _profile.SetBonusLevelDatum(_levelType, _currentLevel);
  }

  public void CheckForLevelAdvance () {
    if (_gameplay.CheckIfNumPillsReached()) {
      AdvanceLevel();
    }
  }

  // Special

  private void ReportAchievement (LevelType type) {
    // Only these four level types report ChallengeUnlocked; any other type reports nothing.
    switch (type) {
      case LevelType.Flood:
      case LevelType.Acceleration:
      case LevelType.Minefield:
      case LevelType.Reaction:
        Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.ChallengeUnlocked);
        break;
    }
  }
  
	public void AdvanceLevel () {

	  game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.LevelEnd);

		List<LevelStatInfo> stats = _scores.GetLevelStats();
	  // The stat display receives ReportPointGain as a callback to add its points to the score.
	  _guiManager.SpawnLevelStatDisplay(stats, this.ReportPointGain);

    _currentLevel ++;
    _levelsPlayedCount ++;

    // SetLevel loads the new level's values before gameplay is reset for the new level.
    SetLevel(_currentLevel);
    _combos.TurnOnCombos();
    _gameplay.PrepareForNewLevel();

    // The level-up is reported unless a Pro run has gone past numChallengeLevels.
    if (_profile.GetLastChallengeModePlayed() != LevelType.Pro || _currentLevel <= _progressionSettings.numChallengeLevels) {
      _scoreManager.ReportLevelUp(currentLevel);
    }

    if (_currentLevel >= _progressionSettings.proChallengeUnlockLevel) {
      _profile.SetBonusLevelDatum(LevelType.Pro, 0);
    }

    // && binds tighter than ||, so the course ends when numLevels is reached, or in a Pro run once
    // the level passes numChallengeLevels. With numLevels 20, advancing to level 20 ends the game.
    if (_currentLevel >= _progressionSettings.numLevels || _profile.GetLastChallengeModePlayed() == LevelType.Pro && _currentLevel > _progressionSettings.numChallengeLevels) {
      game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.BeatGame);
      game.CompleteCourse();
      return;
    }

    ResetLevel();

    game.DoReprieve();
		
	}

  public void ForceBeatGame () {
    // Set one short of numLevels, so the next AdvanceLevel reaches numLevels and beats the game.
    // Progression is kept in step, so the Update check does not load the old level back.
    _currentLevel = _progressionSettings.numLevels - 1;
    _progressionSettings.currentLevel = _currentLevel;
  }

  public void ReportPointGain (int scoreValue) {
    _scoreManager.ReportPointGain(scoreValue);
  }

  /// <summary>
  /// Quick transition mode skips the reprieve entirely.
  /// </summary>
  public float GetTotalReprieveTime () {
    return _gameplaySettings.isQuickTransitionMode ? 0 : _gameplaySettings.reprieveDuration;
  }

  public float GetSetupTime () {
    return _gameplaySettings.setupDuration;
  }

  public float GetChallengeDeathTime () {
    return _gameplaySettings.challengeDeathDuration;
  }

  public float GetPlayerDeathTime () {
    return _gameplaySettings.playerDeathDuration;
  }

  /// <summary>
  /// Coroutine: it shows a warning for types ordered after Normal, waits the level's start delay,
  /// fires the start events, and invokes the callback last.
  /// </summary>
  public IEnumerator FireLevelStartEvent (Callback.voidDelegate callback) {
    
    bool isSpecialLevel = _levelType > LevelType.Normal;
    if (isSpecialLevel) {
      _hudSettings.ShowLevelWarning(_levelType.ToString(), false);
    }

    yield return new WaitForSeconds(startAnimationDelayTime);

    Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.LevelStart);

    switch (_levelType) {
      case LevelType.Acceleration: Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.LevelStartAcceleration); break;
      case LevelType.Flash: Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.LevelStartFlash); break;
      case LevelType.Flood: Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.LevelStartFlood); break;
      case LevelType.Minefield: Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.LevelStartMinefield); break;
      case LevelType.Power: Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.LevelStartPower); break;
      case LevelType.Reaction: Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.LevelStartReaction); break;
    }

    callback();

  }

	/// <summary>
	/// Attract and quick modes clear enemies at once; otherwise the remaining enemies become
	/// level-end tablets.
	/// </summary>
	public void ResetLevel () {

    _hudSettings.PlayLevelUpSequence(currentLevel);
    _sfxSettings.PlaySound("LevelUp");

  	_guiManager.FlashProgressionFill();
  	_powerups.MakePlayerVincible();
  	_powerups.EndBigHead();
    
    if (game.CheckIfAttractMode() || _gameplaySettings.isQuickTransitionMode) {
      _enemies.DestroyAllEnemies(true);
    }

    else if (!_gameplaySettings.isQuickTransitionMode) {
      DoLevelEndTablets();
    }

	}

  /// <summary>
  /// Tabletizes first, spawns the level-end tablets, then schedules the remaining enemies to be
  /// killed.
  /// </summary>
  private void DoLevelEndTablets () {
    _powerups.Tabletize(true);
    _enemies.SpawnLevelEndTablets();
    _enemies.KillEnemiesAfterTime();
  }

  /// <summary>
  /// Full reset that also clears _levelsPlayedCount, so level types start over from the first in
  /// the sequence.
  /// </summary>
  public void ResetLevelCompletely () {
    ResetLevelVariables();
    _enemies.DestroyAllEnemiesImmediately();
    _combos.ResetCombo(false);
    _powerups.ResetPowerups();
    _particleManager.ResetAllParticles();
    _guiManager.Reset();
  }

  public bool CheckIfPowerupLevelType () {
    return _levelType == LevelType.Power;
  }

  // +++ Accessors +++ //

  // Level
  public int totalLevels { get { return _progressionSettings.numLevels; } }

  public int currentLevel { get { return _currentLevel; } }
  public LevelType levelType { get { return _levelType; } }

  // Values
  public float startAnimationDelayTime { get { return _currentLevelValues.startAnimationDelayTime; } }
  public int numFragsNeeded { get { return (int)_currentLevelValues.numFragsNeeded; } }
  public int numPills { get { return (int)_currentLevelValues.numPills; } }
  public int numTablets { get { return (int)_currentLevelValues.numTablets; } }
  public int numAntiPowerups { get { return (int)_currentLevelValues.numAntiPowerups; } }
  public float pillForce { get { return _currentLevelValues.pillSpeed; } }
  public float bombProbability { get { return _currentLevelValues.bombProbability; } }
  public float powerupEmitTime { get { return _currentLevelValues.powerupEmitTime; } }

	// Class References
	private PlayerProfile _profile { get { return ProfileManager.GetCurrentProfile(); } }
	private ComboController _combos { get { return game.combos; } }
	private EnemyController _enemies { get { return game.enemies; } }
	private GameplayController _gameplay { get { return game.gameplay; } }
	private ScoreController _scores { get { return game.scores; } }

	private GameGUIManager _guiManager { get { return game.guiManager; } }
	private ParticleSystemManager _particleManager { get { return game.particleManager; } }
	private PowerupManager _powerups { get { return game.powerups; } }
	private ScoreManager _scoreManager { get { return game.scoreManager; } }

	private GameSettings _gameSettings { get { return game.gameSettings; } }
	private GameplaySettings _gameplaySettings { get { return game.gameplaySettings; } }
	private GlobalHudSettings _hudSettings { get { return game.hudSettings; } }
	private ProgressionSettings _progressionSettings { get { return game.progressionSettings; } }
  private SfxSettings _sfxSettings { get { return game.sfxSettings; } }
  
}
