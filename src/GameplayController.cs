/*
 * Runs the in-level gameplay rules. It counts pill kills toward the level goal, scores and reports
 * same-color, different-color and tablet hits, handles kill-zone deaths and color switches, and
 * drives the end-of-game tablet and finale sequences. Most collaborators are reached through
 * GameManager via the private accessors at the bottom, so game must be assigned before any
 * gameplay method runs. The timer methods add Time.deltaTime, so they expect one call per frame.
 * The level-end coroutines set _tabletValue and _bonusTabletCount, which the tablet spawners and
 * the tablet branch of SameColorEnemyHit then read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameplayController : MonoBehaviour {

  // +++ Class Vars +++ //

  // Public
  public GameManager game;
	public Transform shieldLine;
	public Transform topLine;
	public EnemyAbsorber absorberPrefab;
  public ImpactImminent imminentPrefab;
  public ClearAfterTimePoolManager touchPool;

  // Private
  private int _currentPills;

  private float _emitTimer;
  private float _powerupSpawnTimer;

  /// <summary>
  /// Tablets still to spawn in an end sequence. SpawnBonusTablets stops at zero.
  /// </summary>
  private int _bonusTabletCount;
  /// <summary>
  /// Milligram value given to each tablet during an end sequence; 0 means the default
  /// milligramsPerTablet is used instead.
  /// </summary>
  private int _tabletValue;
  /// <summary>
  /// Counts progress-counting kills toward the next extra-life powerup; it wraps back to 0 on each
  /// award.
  /// </summary>
  private int _pillsKilledForExtraLife;

  /// <summary>
  /// Latch that lets SpeedUpSlowPills push pills only once until StartSetup clears it.
  /// </summary>
  private bool _tabletCleanupDone;
  private bool _levelEndTabletsSpawned;

  public CreditBubble finaleFireworkPrefab;
  /// <summary>
  /// Seconds into the finale. Only CheckIfFinaleFinished advances it, and the finale spawn checks
  /// and DoFinaleFlashbangs compare it with finaleDuration.
  /// </summary>
  private float _finaleTimer;
  private float _finaleFireworkTimer;
  private float _finaleBonusTabletTimer;

  private float _timeSinceLevelStarted;

  private int flashbangCounter;
  private bool finalFlashesDone;

  /// <summary>
  /// Set while a WaitForFlash coroutine is running, so key presses during the one-second wait start
  /// no second flash.
  /// </summary>
  private bool _flashing;

  // Component References
  private EnemyAbsorber __absorber;

  private int flashbangTotal = 1;

  // +++ Class Methods +++ //
  
  // Utility //
	public void PrepareForNewLevel () {
		_currentPills = 0;
    // Setting _tabletValue back to 0 below makes tablets killed in the new level worth the default
    // milligram amount again.
    _scores.ResetScoreBonuses();

    _timeSinceLevelStarted = 0;
    _tabletValue = 0;
	}

  public void CheckEnemySpawnTimers () {

		// The timer is incremented after the check, so a freshly reset timer already holds one
		// frame's deltaTime on the next call. With _emitTime at 0.001 the three spawn calls
		// therefore run on every call after the first at normal frame rates.
		if (_emitTimer > _emitTime) {
			_enemies.SpawnNewEnemy();
			_enemies.SpawnNewTablet();
			_enemies.SpawnNewAntiPowerup();
			_emitTimer = 0;
		}

		_emitTimer += Time.deltaTime;
	}

	public void CheckPowerupEmission () {

		// Powerups are emitted only in Power-type levels; other levels leave the timer untouched.
		if (!_levels.CheckIfPowerupLevelType()) {
			return;
		}

		if (_powerupSpawnTimer > _levels.powerupEmitTime) {
			Debug.Log ("Spawn powerup.");
			_powerups.SpawnPowerup(_powerups.GetNonGunshipPowerup());
			_powerupSpawnTimer = 0;
		}

		_powerupSpawnTimer += Time.deltaTime;
	}

	public void ResetEmissionTimers () {
		_emitTimer = 0;
		_powerupSpawnTimer = 0;
	}

  public void UpdateTimers () {
    _timeSinceLevelStarted += Time.deltaTime;
  }

	public bool CheckForGameOver () {
		return _lives.CheckNoLivesLeft();
	}

  public void StartSetup () {
    _tabletCleanupDone = false;
  }

  /// <summary>
  /// Destroys an enemy as if a pill had hit it. It builds a BlastInfo using the intake radius and
  /// whether the enemy's renderer is visible, and picks combo or plain particles by isColorful
  /// before handing the blast to the enemy.
  /// </summary>
  public void DestroyForReprieve (TriggerFragFx enemy, Vector3 pos, bool isColorful, int colorId) {
    BlastInfo blastInfo = new BlastInfo(pos,
                                        GameSettings.getSettings().intakeRadius,
                                       	isColorful,
                                        enemy.renderer.isVisible,
                                        false);
  
    if (isColorful) {
			_particleManager.EmitComboParticles(colorId, pos);
    } else {
			_particleManager.EmitNoComboParticles(pos);
    }

    enemy.PillTouched(blastInfo);
  }

	/// <summary>
	/// Coroutine that first waits until the bonus-level warning animation stops playing. It then
	/// fixes the tablet worth from the score and prespawns the first bonus tablets.
	/// </summary>
	public IEnumerator StartGameEndSequence () { 

    _levelEndTabletsSpawned = false;

    SpecialLevelWarning warning = _hudSettings.ShowLevelWarning(_gameplaySettings.bonusLevelName, true);

    while(warning.animation.isPlaying) {
      yield return 0;
    }

    game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.TabletFrenzyStart);

    _guiManager.SetMGCounterActive(true);

	  // Tablet worth is the score divided by the divisor, at least 10, then rounded down to a
	  // multiple of ten. For example, score 12345 with divisor 100 gives 123, then 120, while
	  // score 500 gives 5, raised to 10.
	  _tabletValue = (int)Mathf.Max((_scoreManager.currentScore / _gameplaySettings.gameOverTabletWorthDivisor), 10);
    _tabletValue = (int)Mathf.Floor(_tabletValue / 10) * 10;

		_bonusTabletCount = _gameplaySettings.gameOverTabletCount;
    int prespawn = 0;
    // Prespawns BUFFER (4) tablets at once. Each SpawnBonusTablets call spawns only while the
    // count is positive, so a gameOverTabletCount below 4 spawns fewer.
    while (prespawn < BUFFER) {
      SpawnBonusTablets();
      prespawn ++;
    }
    // Set only after the warning has finished and the tablets are out, so code polling
    // CheckIfTabletsSpawned waits through the animation.
    _levelEndTabletsSpawned = true;

    Settings<MusicSettings>.Instance.DisrespectTimeScale();

  }

  private const int BUFFER = 4;

  /// <summary>
  /// Finale counterpart of StartGameEndSequence. It spawns nothing up front, allows five times the
  /// usual tablet count, and clears the finale timers and flash state that SpawnFinaleTablets,
  /// DoFinaleFlashbangs and CheckIfFinaleFinished read.
  /// </summary>
  public IEnumerator StartBeatGameSequence () { 

    _levelEndTabletsSpawned = false;

    SpecialLevelWarning warning = _hudSettings.ShowFinaleWarning();

    while(warning.animation.isPlaying) {
      yield return 0;
    }

    _guiManager.SetMGCounterActive(true);

    _tabletValue = (int) Mathf.Max((_scoreManager.currentScore / _gameplaySettings.gameOverTabletWorthDivisor), 10);
    _tabletValue = (int)Mathf.Floor(_tabletValue / 10) * 10;

    _bonusTabletCount = _gameplaySettings.gameOverTabletCount * 5;
    _levelEndTabletsSpawned = true;

    _finaleTimer = 0;
    _finaleBonusTabletTimer = 0;
    _finaleFireworkTimer = 0;

    flashbangCounter = 0;
    finalFlashesDone = false;

  }

  public void SpawnBonusTablets () {

    if (_bonusTabletCount > 0) {
      _enemies.SpawnNewTablet(true);
      _bonusTabletCount --;
    }

  }

  /// <summary>
  /// In the finale the interval checks decide when to spawn, not _bonusTabletCount. Each spawn
  /// resets its own timer, so the next one waits a full fresh interval.
  /// </summary>
  public void SpawnFinaleTablets () {

    if (CheckSpawnFinaleTablet()) {
      _enemies.SpawnNewTablet(true);
      _bonusTabletCount --;
      _finaleBonusTabletTimer = 0;
    }

    if (CheckSpawnFinaleFirework()) {
      GameObject firework = _enemies.SpawnNewEnemy(_enemies.finaleFireworkIndex, true);
      firework.GetComponent<Enemy>().SetFirework();
      _finaleFireworkTimer = 0;
    }

  }

  private Vector3 GetRandomScreenTopPosition () {
    return Camera.main.ViewportToWorldPoint(new Vector3((Random.Range(0.4f, 0.6f)), 1, - Camera.main.transform.position.z));
  }

  /// <summary>
  /// Gives one downward push to every remaining enemy once fewer than 4 enemies and at most 2
  /// on-screen pills are left. The latch then blocks further pushes until StartSetup.
  /// </summary>
  public void SpeedUpSlowPills () {
    if (_tabletCleanupDone || _enemies.GetAllEnemies().Count >= 4 || _enemies.GetAllOnScreenPills().Count > 2) {
      return;
    }

    _tabletCleanupDone = true;
    foreach (Enemy pill in _enemies.GetAllEnemies()) {
      pill.rigidbody.AddForce(Vector3.down * 10, ForceMode.Acceleration);
    }
  }

  /// <summary>
  /// The bonus ends only when no enemies of any kind remain.
  /// </summary>
  public bool CheckIfBonusFinished () {
    return _enemies.GetAllEnemies().Count == 0;
  }

  /// <summary>
  /// The interval eases from the start value to the finish value as the finale progresses. With
  /// start 1, finish 0.2 and a 30 second finale, it is 0.6 at 15 seconds. No tablets spawn once the
  /// duration has passed. Each call also advances the tablet timer, so call it once per frame.
  /// </summary>
  public bool CheckSpawnFinaleTablet () {
    _finaleBonusTabletTimer += Time.deltaTime;

    float spawnInterval = Mathf.Lerp(_gameplaySettings.finaleBonusTabletSpawnTimeStart, _gameplaySettings.finaleBonusTabletSpawnTimeFinish, _finaleTimer / _gameplaySettings.finaleDuration);
    return _finaleBonusTabletTimer > spawnInterval && _finaleTimer < _gameplaySettings.finaleDuration;
  }

  public bool CheckSpawnFinaleFirework () {
    _finaleFireworkTimer += Time.deltaTime;

    float spawnInterval = Mathf.Lerp(_gameplaySettings.finaleFireworkSpawnTimeStart, _gameplaySettings.finaleFireworkSpawnTimeFinish, _finaleTimer / _gameplaySettings.finaleDuration);
    return _finaleFireworkTimer > spawnInterval && _finaleTimer < _gameplaySettings.finaleDuration;
  }

  /// <summary>
  /// Flashbangs are allowed only in the last 1% of the finale, so with a 60 second finale only
  /// after 59.4 seconds, and only on a key press.
  /// </summary>
  public void DoFinaleFlashbangs () {

    if (_finaleTimer < _gameplaySettings.finaleDuration * 0.99f) {
      return;
    }

    if (!Input.anyKeyDown) {
      return;
    }

    if (flashbangCounter < flashbangTotal && !_flashing && !finalFlashesDone) {
      StartCoroutine(WaitForFlash());
    }

  }

  /// <summary>
  /// Fires one flashbang and counts it. When the count reaches flashbangTotal it ends finale
  /// effects, destroys all enemies and slows time to 0.3. WaitForSeconds runs on scaled time, so
  /// the one-second wait then lasts about 3.3 real seconds before _flashing clears.
  /// </summary>
  private IEnumerator WaitForFlash () {
    
    _flashing = true;

    Settings<PowerupSettings>.Instance.ActivatePowerup(PowerupType.Flashbang, transform, new GenericVariable());

    flashbangCounter ++;

    if (flashbangCounter == flashbangTotal && !finalFlashesDone) {
      _powerups.ResetFinaleEffects();
      finalFlashesDone = true;
      game.DestroyAllEnemies(true);
      Time.timeScale = 0.3f;
    }

    yield return new WaitForSeconds(1);

    _flashing = false;

  }

  /// <summary>
  /// Advances the finale clock. The finale counts as finished only after the full duration and the
  /// final flashbang, so it holds until the player presses a key near the end.
  /// </summary>
  public bool CheckIfFinaleFinished () {
    _finaleTimer += Time.deltaTime;
    return _finaleTimer > _gameplaySettings.finaleDuration && finalFlashesDone;
  }

  public bool CheckIfTabletsSpawned () {
    return _levelEndTabletsSpawned;
  }

	public void FireInput () {
		_scoreManager.ReportPrimaryInput();
	}

  /// <summary>
  /// The combo is reset only when GameManager allows it. The reset is not forced here, unlike the
  /// forced reset in DifferentColorEnemyHit.
  /// </summary>
  public void Miss (Vector3 position) {

    _guiManager.cursor.crosshair.Miss();

    _sfxSettings.PlaySound("PlayerInput", position);
    _scoreManager.ReportMiss();

    game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.Miss);

    if (game.CheckIfComboResetAllowed()) {
			_combos.MaybeSpawnComboBreakerPopup(position);
			_combos.ResetCombo(false);
    }

  }

	public void FireJam () {
	  _guiManager.cursor.crosshair.Jam();
	}

	/// <summary>
	/// Reuses the single lazily created absorber by moving it to the hit point and setting its
	/// color before it looks for enemies.
	/// </summary>
	public void SpawnAbsorber (Vector3 position, int colorId) {
    _absorber.transform.position = position;
	  _absorber.colorId = colorId;
	  _absorber.DetectEnemies();
	}

	/// <summary>
	/// With countsToProgress false the hit is handled as a tablet kill: it gives milligrams and
	/// tablet points instead of progress, combo and extra-life credit.
	/// </summary>
	public void SameColorEnemyHit (int colorId, Vector3 pos, Vector3 localPos, bool countsToProgress = true, bool countsToCombo = true) {

		if (_guiManager.cursor.crosshair != null) {
			_guiManager.cursor.crosshair.Fire();
		}

		_guiManager.ShakeCameraSmall();

		_particleManager.EmitComboParticles(colorId, pos);

		_sfxSettings.PlaySoundLimited(_powerups.isBigHead ? "EnemyKillBigHead" : "EnemyKill", pos, true);

    if (countsToProgress) {

      game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.KillPill);

		  _currentPills ++;
      // Fires once the count passes the goal. With 20 needed, the 21st kill and every later one
      // fire it.
      if (_currentPills > _numFragsNeeded) {
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.LevelOverfill);
      }

      _pillsKilledForExtraLife ++;
      // Every pillsToKillForExtraLife kills spawns powerup 4 and restarts the count.
      if (_pillsKilledForExtraLife >= Settings<GameplaySettings>.Instance.pillsToKillForExtraLife) {
        _powerups.SpawnPowerup(4);
        _pillsKilledForExtraLife = 0;
      }

		  _guiManager.SetProgressionFill(_currentPills, _numFragsNeeded, true);

      if (countsToCombo) {
        game.killsToCombo ++;
        _combos.IncreaseComboLength();
      }

      game.lives.IncrementFragCounter();

      string comboText = _combos.GetComboText();
		  int scoreAmount = _scores.GetSameColorEnemyHitScore();
      int bonusAmount = _scores.GetSameColorEnemyHitBonus(colorId, CheckIfPillBelowShield(pos));

      if (CheckIfPillBelowShield(pos)) {
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.KillPillUnderShield);
      }

		  _guiManager.SpawnPointsDisplay(pos, scoreAmount, bonusAmount, true, comboText);

		  _scoreManager.ReportSameColorEnemyHit(colorId);

      if (countsToCombo && countsToProgress && CheckIfPillAboveScreen(pos)) {
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.KillAboveLine);
      }
      
    } // Count to progress
	  else {

      game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.KillTablet);

			// Outside an end sequence _tabletValue is 0, so the default milligramsPerTablet is
			// shown and reported.
			if (_tabletValue == 0) {
	  	  _guiManager.SpawnMgDisplay(pos, _gameSettings.milligramsPerTablet);
      } else {
	  	  _guiManager.SpawnMgDisplay(pos, _tabletValue);
      }

		  _scoreManager.ReportPointGain(Settings<GameplaySettings>.Instance.tabletPointValue);
		  _scoreManager.ReportTabletKill((_tabletValue == 0) ? _gameSettings.milligramsPerTablet : _tabletValue);

		  _sfxSettings.PlaySoundLimited("TabletKill", pos, true).ApplyEffect(new RandomPitchEffect(0.9f, 1.1f));
	  }

	}

	public void DifferentColorEnemyHit (int colorId, Vector3 pos, Vector3 localPos) {

		if (_guiManager.cursor.crosshair != null) {
			_guiManager.cursor.crosshair.Fire();
		}

    // This increment happens before the invincible and gunship early returns, so it applies even
    // then. While invincible, the SameColorEnemyHit call adds one more.
    if (_gameSettings.allHitsAreFrags) {
      _currentPills ++;
    }

    if (_isInvincible) {
      SameColorEnemyHit(colorId, pos, localPos);
      return;
    }

    if (_powerups.isGunship) {
      return;
    }

    // With both allHitsAreFrags and shouldAllowFragLoss set, a mismatched hit leaves the count
    // unchanged.
    if (_gameplaySettings.shouldAllowFragLoss) {
      _currentPills --;
    }

    // MatchColors runs only when frag loss would push the count below zero.
    if (_currentPills < 0) {
      _currentPills = 0;
      _guiManager.MatchColors();
    }

		_guiManager.SetProgressionFill(_currentPills, _numFragsNeeded, false);

		int scoreAmount = _scores.GetDifferentColorEnemyHitScore(CheckIfPillBelowShield(pos));

		_guiManager.SpawnPointsDisplay(pos, scoreAmount, 0, true);
		_scoreManager.ReportDifferentColorEnemyHit();

    game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.MisMatchPill);

		_sfxSettings.PlaySoundLimited("EnemyKill", pos, true).ApplyEffect(new ScaledPitchEffect(0, 1.0f, 0.5f));

		ResetCombo(pos, true);

	}

	public void ResetCombo (Vector3 pos, bool shouldForceReset = false) {
    _combos.MaybeSpawnComboBreakerPopup(pos);
    _combos.ResetCombo(shouldForceReset);
	}
	
	public void DoSwitchColor () {  	
		// Random.value lies in 0 to 1, so with a frequency of 0.25 about a quarter of calls switch
		// color. The target toggles between 0 and 1, and any other current id goes to 0.
		if (Random.value > _gameplaySettings.pillRainColorChangeFrequency) {
			return;
		}
  	int colorId = (_colorSettings.playerColorId == 0) ? 1 : 0;
  	SwitchColor(colorId);
	}
	
	public void SwitchColor (int colorId) {
    // Ids at or above numColors skip the broadcast, sound and achievement, but the switch is still
    // reported and shown on the crosshair.
    if (colorId < _gameSettings.numColors) {
      this.BroadcastMessage("ColorChange", colorId);
      _hudSettings.BroadcastMessage("ColorChange", colorId, SendMessageOptions.DontRequireReceiver);
      if (game.CheckIfShouldPlayGameSfx()) {
        _sfxSettings.PlaySound("ColorChange"+colorId);
      }
      game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.SwitchColor);
    }
    _scoreManager.ReportColorSwitch();
    _guiManager.cursor.crosshair.ColorSwitch();
	}

	public void ShieldImpact () {
		_scoreManager.ReportShieldImpact();
	}

	public void ShieldImpactKill (int color, Vector3 position) {
		_particleManager.EmitShieldColorParticles(color, position);

		if (game.CheckIfShouldPlayGameSfx()) {
			_sfxSettings.PlaySound("ShieldImpactKill", position).ApplyEffect(new RandomPitchEffect(0.9f, 1.1f));
		}

    // Particles and sound still play after game over. Only the achievement and losing the perfect
    // bonus are skipped.
    if (game.CheckIfGameOver()) {
      return;
    }


    game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.ShieldKill);

		_scores.DisallowPerfectBonus();
	}

	public void PowerupShieldImpact (int color, Vector3 position) {
		_particleManager.EmitShieldColorParticles(color, position);
		_sfxSettings.PlaySound("ShieldImpactKill", position).ApplyEffect(new RandomPitchEffect(0.9f, 1.1f));
	}

  public void EnemyWarning (Enemy enemy) {
    if (game.CheckIfGameOver()) {
      return;
    }
    
    // Each warning creates a new ImpactImminent that tracks the enemy, placed at z -20.
    ImpactImminent imminent = Instantiate(imminentPrefab) as ImpactImminent;
    imminent.thingToTrack = enemy.gameObject;
    imminent.transform.position = Vector3.forward * -20;
    _sfxSettings.PlaySound("KillZoneEntry", imminent.transform.position);
  }

	public void KillZoneCollision (GameObject obj) {

    // Invincibility and reprieve ignore the collision entirely. The gunship crash below happens
    // before the attract-mode check, so it also occurs in attract mode.
    if (_isInvincible || game.CheckIfGameReprieve()) {
      return;
    }

    if (_powerups.isGunship) {
      _powerups.CrashGunship();
    }

		if (game.CheckIfAttractMode()) {
			_attractMode.ReportDeath();
			return;
		}

    if (game.CheckIfGameOver()) {
      return;
    }

    if (game.CheckIfChallengeMode()) {
      _challengeMode.ReportDeath();
      return;
    }

    _scores.DisallowAllBonuses();

    _guiManager.ShakeCamera();
        
    // The full HUD is kept when deaths are disabled or more than one life remains before this
    // loss.
    bool shouldShowFullHud = _progressionSettings.noDeath ? true : game.lives.currentLives > 1;
    bool shouldShowPower = !game.CheckIfProChallenge();
		_guiManager.DeathEffects(shouldShowFullHud, shouldShowPower);

		_combos.ResetCombo(false);
		_powerups.ResetPowerupEffects();
		game.DestroyAllEnemies(false);
		_sfxSettings.PlaySound("LoseLife");

    // With noDeath set, the death effects and enemy clear above still happen, but no life is lost.
    if (_progressionSettings.noDeath) {
      return;
    }

		game.lives.LoseLife();
    _scoreManager.ReportKillZoneCollision();
		_scoreManager.ReportCurrentLives(game.lives.currentLives);

    game.DoPlayerDeath();
  }

  public void ReportEnemySpawn () {
    _scoreManager.ReportEnemySpawn();
  }

	public bool CheckIfNumPillsReached () {
		return _currentPills >= _numFragsNeeded;
	}

  private bool CheckIfPillBelowShield (Vector3 pos) {
    return pos.y < shieldLine.position.y;
  }

  private bool CheckIfPillAboveScreen (Vector3 pos) {
    return pos.y > topLine.position.y;
  }

	// +++ Accessor Methods +++ //

	public void ResetExtraLifeCounter () {
    _pillsKilledForExtraLife = 0;
	}

	// +++ Accessors +++ //

  // Components
  private EnemyAbsorber _absorber { get {
    // Created on first use, placed far along the x axis, and kept for reuse.
    if (__absorber == null) {
    	__absorber = Instantiate(absorberPrefab, Vector3.right * 11000, Quaternion.identity) as EnemyAbsorber;
      __absorber.gameManager = game;
    }
    return __absorber;
  } }

	// Read Only
	public int currentPills { get { return _currentPills; } }

	// Class References
	private int _numFragsNeeded { get { return game.numFragsNeeded; } }
	private bool _isInvincible { get { return game.isInvincible; } }

	/// <summary>
	/// Fixed emission interval that CheckEnemySpawnTimers compares against.
	/// </summary>
	private float _emitTime { get { return 0.001f; } }
	private float _tabletEmitTime { get { return 0.001f; } }

	private AttractMode _attractMode { get { return game.attractMode; } }
	private ChallengeMode _challengeMode { get { return game.challengeMode; } }
	private ComboController _combos { get { return game.combos; } }
	private EnemyController _enemies { get { return game.enemies; } }
	private LevelController _levels { get { return game.levels; } }
	private PlayerLives _lives { get { return game.lives; } }
	private ScoreController _scores { get { return game.scores; } }

	private GameGUIManager _guiManager { get { return game.guiManager; } }
	private ParticleSystemManager _particleManager { get { return game.particleManager; } }
	private PatternManager _patternManager { get { return game.patternManager; } }
	private PowerupManager _powerups { get { return game.powerups; } }
	private ScoreManager _scoreManager { get { return game.scoreManager; } }

	private ColorSettings _colorSettings { get { return game.colorSettings; } }
	private GameSettings _gameSettings { get { return game.gameSettings; } }
	private GameplaySettings _gameplaySettings { get { return game.gameplaySettings; } }
	private GlobalHudSettings _hudSettings { get { return game.hudSettings; } }
	private ProgressionSettings _progressionSettings { get { return game.progressionSettings; } }
  private SfxSettings _sfxSettings { get { return game.sfxSettings; } }
 
}
