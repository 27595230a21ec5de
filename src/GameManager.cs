/*
 * Runs the game as a state machine. ChangeGameState records the previous active state, resets the
 * mode timers and runs one entry method for the new state. Update then calls that state's
 * per-frame method until a condition or a public call moves it on. Almost all gameplay work goes
 * to the controller fields wired in the inspector, and the class also serves as a central point
 * that other components call to report hits, misses and kills, or to read level values. If no
 * GameGUIManager exists yet, the GUI scene is loaded additively and the requested state change is
 * retried afterwards. The shared timers _modeTimer and _modeTime gate the timed states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public ComboController		combos;
    public EnemyController		enemies;
    public GameplayController	gameplay;
    public InputController		inputs;
    public LevelController		levels;
    public ScoreController		scores;
    public PlayerLives			lives;
    public PowerupManager		powerups;
    public PatternManager		patternManager;
    public ScoreManager			scoreManagerPrefab;
    public AttractMode			attractMode;
    public ChallengeMode		challengeMode;
    public TutorialController	tutorial;
    public GameObject			board;
    public GameObject			effects;
    public Camera				gameCamera;
    public Camera				videoPanelCamera;
    public MenuActionPair		pauseMenu;
    public MenuActionPair		gameOverMenu;
    public MenuActionPair		checkpointMenu;
    
    /// <summary>
    /// _modeTimer counts seconds since the last state change, and the entry methods set _modeTime
    /// to how long the current state should wait before moving on.
    /// </summary>
    private float				_modeTimer				= 0f;
    private float				_modeTime				= 0f;
    /// <summary>
    /// Accumulates seconds in GameOver. An enemy spawns each time it passes _rainTime, so at 0.25 s
    /// roughly four fall per second.
    /// </summary>
    private float				_rainTimer				= 0f;
	/// <summary>
	/// Set while a delayed transition coroutine is pending, so the per-frame checks in
	/// UpdateBeatGame and UpdateGameEnd don't start a second one and pause input is ignored during
	/// that window.
	/// </summary>
	private bool				_startedGameOver		= false;
	/// <summary>
	/// Snapshot of the profile's highest level, taken when a run starts. StopGame picks the
	/// checkpoint threshold from this value rather than from the profile's value at the end of the
	/// run.
	/// </summary>
	private int					_previousHighestLevel	= 0;
    private float				_rainTime				= 0.25f;
    private GameState			_gameState				= GameState.Unloaded;
    /// <summary>
    /// Only Play, Challenge or GameEnd is stored here when it is left. Resuming returns to it, and
    /// StartGameEnd uses it to tell a fresh GameEnd from a return from pause.
    /// </summary>
    private GameState			_lastActiveGameState	= GameState.Unloaded;
    /// <summary>
    /// Ensures the beat-game coroutine is started only once per finale. StartCreditsInASec clears
    /// it so a later finale can run again.
    /// </summary>
    private bool				_beatGameSequenceStarted= false;
	/// <summary>
	/// True when credits were requested from the menu rather than reached by finishing the game.
	/// DoCredits passes it on and then clears it.
	/// </summary>
	private bool				isInMenu				= false;
    /// <summary>
    /// Window after a reprieve during which combo resets are refused. StartClickSpamTimer sets its
    /// length, and UpdateClickSpamTime advances it every frame in every state.
    /// </summary>
    private float				_clickSpamTime			= 0f;
	private float				_clickSpamTimer			= 0f;
    public int					killsToCombo			= 0;
    
	//These objects are not created at start, we want them found before we need them.
	private GameGUIManager		_guiManager;
	/// <summary>
	/// Searched for lazily with FindObjectOfType and null until the GameGUI scene is present.
	/// ChangeGameState relies on that null to trigger the additive load, and a destroyed manager
	/// compares as null, so the search runs again.
	/// </summary>
	public	GameGUIManager		guiManager
	{
		get
		{
			if( _guiManager == null )
			{
				_guiManager	= (GameGUIManager)FindObjectOfType( typeof( GameGUIManager ) );
			}
			return _guiManager;
		}
	}
	private ParticleSystemManager	_particleManager;
	/// <summary>
	/// Takes the first enabled ParticleSystemManager on this GameObject. If none is enabled the
	/// property returns null and searches again on the next access.
	/// </summary>
	public	ParticleSystemManager	particleManager
	{
		get
		{
			if( _particleManager == null )
			{
				ParticleSystemManager[]	pSystems		= gameObject.GetComponents<ParticleSystemManager>();
				foreach( ParticleSystemManager sys in pSystems )
				{
					if( sys.enabled )
					{
						_particleManager	= sys;
						break;
					}
				}
			}
			return _particleManager;
		}
	}
	private ScoreManager			_scoreManager;
	/// <summary>
	/// The first access instantiates the prefab at this object's position and renames it. Later
	/// accesses reuse that instance unless it has been destroyed.
	/// </summary>
	public ScoreManager				scoreManager
	{
		get
		{
			if( _scoreManager == null )
			{
				_scoreManager	= (ScoreManager)Instantiate( scoreManagerPrefab,
				                                             transform.position,
				                                             Quaternion.identity );
				_scoreManager.gameObject.name	= "ScoreManager";
			}
			return _scoreManager;
		}
	}
    
    void Start()
    {
        SetGlobalReference();
        // When the "Game" scene is run directly, a game starts right away. Otherwise a menu or
        // loader is expected to call StartGameNormally or StartGameOnLoad.
        if( Application.loadedLevelName == "Game" )
        {// If this level is loaded as the main Game level, 
            // then start the game without the need to load the GUILevel or come from System Start.
            StartGameOnLoad();
        }
    }
    
    void SetGlobalReference()
    {
        // Registers this manager in the global settings object so other components can reach it
        // without a scene search.
        Settings<GlobalReferenceSettings>.Instance.game	= this;
    }
    
    void ChangeGameState( GameState newState )
    {
        // Without the GUI the state is not changed at all. The coroutine loads the GUI scene and
        // then calls ChangeGameState again with the same requested state.
        if( guiManager == null )
        {// We haven't loaded this, so do so.
            StartCoroutine( LoadGUIAndRetryChangeState( newState ) );
            return;
        }
        // Paused and Resuming are never recorded. For example, Play → Paused records Play; Paused
        // → Resuming records nothing; StartResuming then re-enters Play.
        switch( _gameState )
        {
            case GameState.Play:
            case GameState.Challenge:
            case GameState.GameEnd:
                _lastActiveGameState	= _gameState;
                break;
        }
        _gameState = newState;
        // Both timers are cleared so that timed states measure from entry. Entry methods that need
        // a wait set _modeTime after this point, in the switch below.
        _modeTimer = 0f;
        _modeTime = 0f;
        
        // Play and Challenge have no case here, so entering them only updates the state and
        // timers.
        switch( _gameState )
        {
        	case GameState.Attract:
                StartAttract();
                break;
            case GameState.BeatGame:
                StartBeatGame();
                break;
            case GameState.ChallengeSetup:
				StartChallengeSetup();
                break;
            case GameState.Credits:
                StartCredits();
                break;
            case GameState.GameEnd:
                StartGameEnd();
                break;
            case GameState.GameOver:
                StartGameOver();
                break;
            case GameState.LevelStart:
                StartLevelStart();
                break;
            case GameState.Paused:
                StartPaused();
                break;
            case GameState.PlayerDeath:
                StartPlayerDeath();
                break;
            case GameState.Reprieve:
                StartReprieve();
                break;
            case GameState.Resuming:
                StartResuming();
                break;
            case GameState.Setup:
                StartSetup();
                break;
            case GameState.Tutorial:
                StartTutorial();
                break;
        }
    }
    
    void StartAttract()
    {
        hudSettings.SetMenuMode();
        attractMode.StartAttractMode();
    }
    
    void StartBeatGame()
    {
        // The finale waits the level's reprieve time before UpdateBeatGame starts the sequence.
        // Meanwhile the player is made invincible and the combo is forced to its maximum.
        _modeTime	= levels.GetTotalReprieveTime();
        powerups.PrepareInvincibility( 1000f, 1 );
        combos.ForceMaxCombo();
    }
    
    void StartChallengeSetup()
    {
		// StartSetup prepares the board. The nested change to Challenge then resets the timers, so
		// the setup delay it computed is dropped and UpdateSetup never calls StartGame for a
		// challenge.
		StartSetup();
        challengeMode.StartChallenge();
        ChangeGameState( GameState.Challenge );
    }
    
    void StartCredits()
    {
        StartCoroutine( DoCredits() );
    }
    
    public void GameOverPause( float duration )
    {
        StartCoroutine( GameOverPauseTime( duration ) );
    }
    
    /// <summary>
    /// Broadcasts OnPause on entry and again every frame until the duration has passed on scaled
    /// time. It then broadcasts OnResume and hands time scaling back to TimeSettings. At 60 fps a
    /// 0.5 s pause sends about 30 OnPause broadcasts.
    /// </summary>
    IEnumerator GameOverPauseTime( float duration )
    {
        BroadcastMessage( "OnPause" );
        float pauseTime		= 0f;
        while( pauseTime < duration )
        {
            pauseTime += Time.deltaTime;
            BroadcastMessage( "OnPause" );
            yield return	false;
        }
        BroadcastMessage( "OnResume", SendMessageOptions.DontRequireReceiver );
        Settings<TimeSettings>.Instance.ImmediateStopAndSpeedUp();
    }
    
    void StartGameEnd()
    {
        // In quick-transition mode the bonus round is skipped and the game goes straight to
        // GameOver.
        if( gameplaySettings.isQuickTransitionMode )
        {
            ChangeGameState( GameState.GameOver );
            return;
        }
        // When GameEnd is re-entered through Resuming, _lastActiveGameState is already GameEnd, so
        // the tablet sequence is not started a second time.
        if( _lastActiveGameState != GameState.GameEnd )
        {
            StartCoroutine( gameplay.StartGameEndSequence() );
            _modeTime	= gameplaySettings.gameOverTabletDuration;
        }
    }
    
    void StartGameOver()
    {
        guiManager.ClearGunship();
		FireAchievementEventIfNotInAttractMode( AchEventType.EndGame );
        // StopGame is passed to the HUD transition as its callback instead of being called here,
        // so score logging and the end menus follow the transition sequence.
        hudSettings.PlayTransitionSequence( StopGame );
    }
    
    void StartLevelStart()
    {
        // LevelStart has no per-frame work. The level controller's coroutine calls DoGamePlay as
        // its callback to move on to Play.
        StartCoroutine( levels.FireLevelStartEvent( DoGamePlay ) );
    }
    
    void StartPaused()
    {
        // Opens the pause menu as a modal, then pauses the GUI and every child that handles
        // OnPause.
        hudSettings.LaunchModal( null, pauseMenu.GetMenuNode() );
        guiManager.Pause();
        BroadcastMessage( "OnPause" );
    }
    
    void StartPlayerDeath()
    {
        // Waits the level's player-death time before UpdatePlayerDeath returns to Play. With no
        // lives left, any extra lives that are still out are removed.
        _modeTime	= levels.GetPlayerDeathTime();
        gameplay.ResetEmissionTimers();
        if( lives.currentLives <= 0 )
        {
            powerups.KillAllExtraLives();
        }
    }
    
    void StartReprieve()
    {
        _modeTime	= levels.GetTotalReprieveTime();
        // The click-spam window starts with the reprieve and outlasts it by reprieveInputDelay, so
        // clicks made just after the reprieve ends still cannot reset the combo.
        StartClickSpamTimer();
        gameplay.ResetEmissionTimers();
    }
    
    void StartResuming()
    {
        hudSettings.SetPlayMode();
        guiManager.Unpause();
        BroadcastMessage( "OnResume", SendMessageOptions.DontRequireReceiver );
        // Resuming is transient. This nested change replaces it within the same call, so no frame
        // ever runs UpdateGameState in Resuming.
        ChangeGameState( _lastActiveGameState );
    }
    
    void StartSetup()
    {
        gameplay.StartSetup();
        hudSettings.SetPlayMode();
        attractMode.StopAttractMode();
        // The level is reset completely before SetupGame sets the start level and resets the rest
        // of the run.
        levels.ResetLevelCompletely();
        SetupGame();
        // The wait is the setup time plus the start animation delay. For example, 2 s plus 0.5 s
        // means UpdateSetup calls StartGame after 2.5 s.
        _modeTime		= levels.GetSetupTime();
        _modeTime		+= levels.startAnimationDelayTime;
    }
    
    void StartTutorial()
    {
        HideGame();
        attractMode.StopAttractMode();
        tutorial.StartTutorial();
        // _gameState is already Tutorial at this point, so CheckIfAttractMode is false and the
        // profile's start level is used.
        guiManager.PlayLevelUpColorFade( CheckIfAttractMode() ? attractMode.startLevel : profile.GetStartLevel() );
    }
    
    void Update()
    {
        UpdateGameState();
    }
    
    void UpdateGameState()
    {
        // Dividing by timeScale cancels the time scaling, so the mode timer runs at real-time
        // speed during slow motion. For example, deltaTime 0.005 at timeScale 0.25 adds 0.02.
        _modeTimer	+= Time.deltaTime / Time.timeScale;
        switch( _gameState )
        {
        	case GameState.Attract:
                UpdateAttractMode();
                break;
            case GameState.BeatGame:
                UpdateBeatGame();
                break;
            case GameState.Challenge:
                UpdateChallenge();
                break;
            case GameState.GameEnd:
                UpdateGameEnd();
                break;
            case GameState.GameOver:
                UpdateGameOver();
                break;
            case GameState.LevelStart:
                UpdateLevelStart();
                break;
            case GameState.Paused:
                UpdateGamePaused();
                break;
            case GameState.Play:
                UpdatePlay();
                break;
            case GameState.PlayerDeath:
                UpdatePlayerDeath();
                break;
            case GameState.Reprieve:
                UpdateReprieve();
                break;
            case GameState.Setup:
                UpdateSetup();
                break;
            case GameState.Tutorial:
                UpdateTutorial();
                break;
        }
        // Runs after the state's own update on every frame, whatever the state.
        UpdateClickSpamTime();
    }
    
    void UpdateAttractMode()
    {
        attractMode.UpdateAttractMode();
    }
    
    void UpdateBeatGame()
    {
        // Phase one waits out the reprieve delay, phase two starts the sequence once, and phase
        // three runs the finale after its tablets have spawned.
        if( _modeTimer < _modeTime )
        {// First wait before starting the beatgame sequence.
            return;
        }
        if( _modeTimer > _modeTime && !_beatGameSequenceStarted )
        {
            _beatGameSequenceStarted = true;
            StartCoroutine( gameplay.StartBeatGameSequence() );
            return;
        }
        if( !gameplay.CheckIfTabletsSpawned() )
        {// Make sure the beatgame sequence's done.
            return;
        }
        if( inputs.CheckForPauseInput() && !_startedGameOver )
        {
            Pause();
        }
        gameplay.SpawnFinaleTablets();
        gameplay.DoFinaleFlashbangs();
        // StartCoroutine runs the coroutine up to its first yield immediately, so _startedGameOver
        // is already set by the next frame and this branch cannot start the credits twice.
        if( gameplay.CheckIfFinaleFinished() && !_startedGameOver )
        {
            Settings<MusicSettings>.Instance.StopMusic( 0f, 3f );
            StartCoroutine( StartCreditsInASec() );
        }
    }
    
    void UpdateChallenge()
    {// This is super simple because everything's done in animation/event-land.
        challengeMode.UpdateState();
    }
    
    void UpdateGameEnd()
    {
        // Nothing happens until the end sequence has spawned its tablets.
        if( !gameplay.CheckIfTabletsSpawned() )
        {
            return;
        }
        if( inputs.CheckForPauseInput() && !_startedGameOver )
        {
            Pause();
        }
        // Pause above may have switched the state to Paused during this call. This check keeps the
        // bonus logic from running in that same frame.
        if( CheckIfGamePaused() )
        {
            return;
        }
        gameplay.SpawnBonusTablets();
        gameplay.SpeedUpSlowPills();
        if( gameplay.CheckIfBonusFinished() && !_startedGameOver )
        {
            // The game over follows one second after the bonus round finishes, so the player sees
            // the final screen before it.
            StartCoroutine( StartGameOverInASec() );
        }
    }
    
    void UpdateGameOver()
    {
        // The check comes before the increment, so a spawn happens on the first frame after the
        // timer has passed _rainTime. The timer then restarts from zero and the colour switches.
        if( _rainTimer > _rainTime )
        {
            enemies.SpawnNewEnemy();
            _rainTimer	= 0f;
            gameplay.DoSwitchColor();
        }
        _rainTimer	+= Time.deltaTime;
    }
    
    void UpdateGamePaused()
    {
        if( inputs.CheckForUnpauseInput() )
        {
            Unpause();
        }
    }
    
    void UpdateLevelStart()
    {
    }
    
    void UpdatePlay()
    {
        if( inputs.CheckForPauseInput() )
        {
            Pause();
        }
        if( CheckIfGamePaused() )
        {
            return;
        }
        // Level advance, spawning and powerup emission run only while unpaused.
        // gameplay.UpdateTimers below still runs on the frame the game-over state is chosen.
        levels.CheckForLevelAdvance();
        gameplay.CheckEnemySpawnTimers();
        gameplay.CheckPowerupEmission();
        if( gameplay.CheckForGameOver() )
        {// The game's over, start the end-game routine after the proper amount
            // of time passes that the player can see their final screen.
            if( CheckIfProChallenge() )
            {// Challenges are just glorified attract modes.
                ChangeGameState( GameState.GameOver );
            }
            else if( levels.currentLevel >= 2 )
            {
                ChangeGameState( GameState.GameEnd );
            }
            else
            {// Don't end with a bonus round until later on.
                ChangeGameState( GameState.GameOver );
            }
        }
        gameplay.UpdateTimers();
    }
    
    void UpdatePlayerDeath()
    {
        // The comparison is strictly greater, so the state holds for at least the full _modeTime
        // of real-time seconds set on entry.
        if( _modeTimer > _modeTime )
        {// Just wait until we're ready to start the game back up.
            ChangeGameState( GameState.Play );
        }
    }
    
    void UpdateReprieve()
    {// Make sure we don't immediately break back into play state, by waiting until
        // the reprieve timer's expired.
        if( _modeTimer > _modeTime )
        {
            ChangeGameState( GameState.LevelStart );
        }
    }
    
    void UpdateSetup()
    {
        // StartGame switches to Play, or stays in the current state for attract runs.
        if( _modeTimer > _modeTime )
        {
            StartGame();
        }
    }
    
    void UpdateTutorial()
    {
        // On completion the board is shown again and a normal setup begins, with the HUD's
        // level-up sequence played alongside it.
        if( tutorial.tutorialComplete )
        {
            tutorial.StopTutorial();
            ShowGame();
            ChangeGameState( GameState.Setup );
            Settings<GlobalHudSettings>.Instance.PlayLevelUpSequence();
        }
    }
    
    IEnumerator LoadGUIAndRetryChangeState( GameState state )
    {
        // Loads the GUI scene on top of the current one and polls once per frame until the load is
        // done.
        AsyncOperation	load	= Application.LoadLevelAdditiveAsync( "GameGUI" );
        while( !load.isDone )
        {
            yield return 0;
        }
        // If the manager is still missing, the retried change goes back through the same guard and
        // starts another load.
        if( guiManager == null )
        {
            Debug.Log( "Warning, no GUIManager." );
        }
        ChangeGameState( state );
    }
    
    public void StartGameOnLoad()
    {// Doesn't change to setup yet! It'll go to setup after the gui is loaded.
        // Loads the music settings from its prefab before the first state change, because this
        // path may run without the usual start-up.
        Settings<MusicSettings>.LoadInstanceFromPrefab();
        ChangeGameState( GameState.Setup );
    }
    
    public void StartGameNormally()
    {
        ChangeGameState( GameState.Setup );
    }
    
    public void RestartMenu()
    {
        ShowGame();
        hudSettings.SetMenuMode();
        MenuActionPair	action	= Settings<GlobalReferenceSettings>.Instance.startMenu;
        // Opens the start menu while the attract mode plays behind it.
        Settings<MenuSettings>.Instance.TriggerMenu( action.GetMenuNode() );
        DoAttractMode();
    }
    
    public void ReturnToGameOver()
    {
		// Re-entering GameOver reruns StartGameOver, including the transition and StopGame with
		// its score logging and end menu.
		guiManager.SetLastPalette( 1 );
        hudSettings.FadeToClear();
		ShowGame();
        ChangeGameState( GameState.GameOver );
    }
    
    public void ReturnToAttractMode()
    {
        hudSettings.FadeToClear();
        ShowGame();
        ChangeGameState( GameState.Attract );
    }
    
    void SetupGame()
    {
        // Attract runs begin at the attract mode's start level, and other runs begin at the
        // profile's chosen start level.
        int 	levelStart = CheckIfAttractMode() ? attractMode.startLevel : profile.GetStartLevel();
        SetupGame( levelStart );
    }
    
    void SetupGame( int level )
    {
        // Resets every per-run system for the given level. The run starts with that level's
        // checkpoint score, so starting from a checkpoint keeps the score that belongs to it.
        levels.SetLevel( level );
        combos.ResetComboRegardless();
        gameplay.PrepareForNewLevel();
        gameplay.ResetEmissionTimers();
        gameplay.ResetExtraLifeCounter();
        lives.ResetLives();
        // DontRequireReceiver lets children without a handler ignore the broadcast without an
        // error being logged.
        BroadcastMessage( "KillEnemies", SendMessageOptions.DontRequireReceiver );
        BroadcastMessage( "OnResume", SendMessageOptions.DontRequireReceiver );
        patternManager.StartGame();
        powerups.ResetPowerups();
        guiManager.StartGame();
        guiManager.comboBar.SetUsingPowerups( powerups.UsingAnyPowerups() );
        guiManager.ShowGameCursor();
        int		startScore	= Settings<ScoreSettings>.Instance.GetCheckpointScore( level ); 
        scoreManager.ResetStats( level, startScore );
    }
    
    void StartGame( bool isAttractMode = false )
    {
        int 	levelStart = isAttractMode ? attractMode.startLevel : profile.GetStartLevel();
        StartGame( levelStart, isAttractMode );
    }
    
    void StartGame( int level, bool isAttractMode = false )
    {// Procedure after setup is finished to truly get the game running.
        // Attract runs skip clearing recent achievements, score tracking and the switch to Play,
        // so the state stays Attract.
        if( !isAttractMode )
        {
            ProfileManager.GetCurrentProfile().ClearRecentAchievements();
        }
        // Normally called from Setup, so the StartGame achievement fires unless the run is in
        // Attract, GameOver or BeatGame.
        FireAchievementEventIfNotInAttractModeOrGameOver( AchEventType.StartGame );
        if( !isAttractMode )
        {
            scoreManager.StartScoreTracking();
            scoreManager.ReportCurrentLives( lives.currentLives );
            ChangeGameState( GameState.Play );
        }
		_previousHighestLevel		= ProfileManager.GetCurrentProfile().highestLevelReached;
    }
    
    void OnApplicationPause()
    {// Called when the app/browser loses focus, always call pause when that happens.
        // Outside the editor a focus loss requests a pause, still subject to Pause's own checks.
        if( !Application.isEditor )
        {
            Pause();
        }
    }
    
    public void Pause()
    {
        // Allowed only from Play, GameEnd, Challenge or ChallengeSetup, and not during a HUD
        // transition. Otherwise the request is silently ignored.
        if( CheckIfPauseAllowed() && !hudSettings.CheckIfTransitioning() )
        {
            ChangeGameState( GameState.Paused );
        }
    }
    
    public void Unpause()
    {
        ChangeGameState( GameState.Resuming );
    }
    
    public void StopGameImmediately()
    {
        ChangeGameState( GameState.GameOver );
    }
    
    public void CompleteCourse()
    {
		// Slows time and lets it speed back up, clears the enemies and turns powerups into tablets
		// before entering the finale.
		Settings<TimeSettings>.Instance.ImmediateSlowAndGradualSpeedUp( 8f );
        enemies.DestroyAllEnemies(true);
        guiManager.BeatGame();
        powerups.Tabletize( true );
        //Tabletize all pills currently dropping.
        if( combos.currentComboLength > 0 )
        {// The running combo counts before the finale forces the max.
            scoreManager.LogComboLength( combos.currentComboLength );
        }
        ChangeGameState( GameState.BeatGame );
    }
    
    public void StopGame()
    {
        if( !CheckIfAttractMode() )
        {// Don't log scores for AttractMode.
            scoreManager.LogScoreData();
        }
        StartCoroutine( scores.WaitThenUpdateScore() );
        BroadcastMessage( "KillEnemies", SendMessageOptions.DontRequireReceiver );
        enemies.DeactivateEnemies();
        patternManager.StopGame();
        particleManager.GameOver();
        hudSettings.ShowCursor();
		// The checkpoint threshold is the next multiple of 25 above the run's starting record. For
		// example, a previous best of 30 gives 50, so ending on level 52 opens the checkpoint menu
		// and ending on level 45 opens the game-over menu.
		int		checkpointLevel	= 25;
		if( _previousHighestLevel >= 25 )
		{
			checkpointLevel		= 50;
		}
		if( _previousHighestLevel >= 50 )
		{
			checkpointLevel		= 75;
		}
		if( _previousHighestLevel >= 75 )
		{
			// A best of 75 or more gives 101, which the currentLevel <= 100 test can never meet,
			// so only the game-over menu appears.
			checkpointLevel		= 101;
		}
		if( currentLevel >= checkpointLevel && currentLevel <= 100 )
		{
            hudSettings.LaunchModal( null, checkpointMenu.GetMenuNode() );
		}
		else
		{
            hudSettings.LaunchModal( null, gameOverMenu.GetMenuNode() );
		}
        guiManager.GameOver();
        guiManager.HideGameCursor();
        guiManager.TurnGreyscaleOff();
    }
    
    public void DoAttractMode()
    {
        ChangeGameState( GameState.Attract );
    }
    
    public void DoChallenge( LevelType type )
    {
        // The type must be set before ChallengeSetup runs, because StartChallengeSetup starts the
        // challenge right away.
        challengeMode.SetType( type );
        ChangeGameState( GameState.ChallengeSetup );
    }
    
    public void DoReprieve()
    {
        // In Attract the call returns without changing state.
        if( CheckIfAttractMode() )
        {// Don't go into reprieve mode, too buggy.  Restart automatically instead.
            return;
        }
        ChangeGameState( GameState.Reprieve );
    }
    
    public float GetCurrentModeTime()
    {
        // Returns the time elapsed in the current state, not the target stored in _modeTime.
        return	_modeTimer;
    }
    
    public void DoGamePlay()
    {
        ChangeGameState( GameState.Play );
    }
    
    public void DoGameSetup()
    {
        ChangeGameState( GameState.Setup );
    }
    
    public void DoPlayerDeath()
    {
        ChangeGameState( GameState.PlayerDeath );
    }
    
    public void DoTutorial()
    {
        ChangeGameState( GameState.Tutorial );
    }
    
    public void RestartAttractMode()
    {
        // Ignored while a HUD transition is running. Otherwise the restart runs as the
        // transition's callback.
        if( !hudSettings.CheckIfTransitioning() )
        {
            hudSettings.PlayTransitionSequence( DoRestartAttractMode );
        }
    }
    
    public void DoRestartAttractMode()
    {
        // Sets up and starts at the attract mode's start level with isAttractMode true, so the
        // state stays Attract and no score tracking begins.
        ResetLevelCompletely();
        int		startLevel	= attractMode.GetAttractModeStartLevel();
        SetupGame( startLevel );
        StartGame( startLevel, true );
    }
    
    public void StartCreditsFromMenu()
    {
        hudSettings.SetOverlayMode( OverlayMode.None );
        hudSettings.HideCursor();
        Settings<MusicSettings>.Instance.StopMusic( 0f, 3f );
        // Tells DoCredits the credits were opened from the menu, not reached by finishing the
        // game.
        isInMenu	= true;
        StartCoroutine( StartCreditsInASec() );
    }
    
    IEnumerator StartCreditsInASec()
    {
        // Waits only one frame. The flag blocks repeat triggers during that frame, and both flags
        // are cleared once Credits has been entered.
        _startedGameOver	= true;
        yield return 0;
        guiManager.FadeOutMGCounter();
        powerups.ExitEndGameInvincibility();
        ChangeGameState( GameState.Credits );
        _startedGameOver	= false;
        _beatGameSequenceStarted	= false;
    }
    
    IEnumerator DoCredits()
    {
        GlobalHudSettings	hud			= Settings<GlobalHudSettings>.Instance;
        hud.FadeToWhite();
        // WaitForSeconds counts scaled time, so the fade lasts longer in real time while time is
        // slowed. timeScale is set back to 1 only after the wait.
        yield return	new WaitForSeconds( 1f );
        HideGame();
        hud.FadeToClear();
        Time.timeScale	= 1f;
        Settings<GlobalHudSettings>.Instance.StartCredits( isInMenu );
        isInMenu	= false;
    }
    
    IEnumerator StartGameOverInASec()
    {
        _startedGameOver	= true;
        // Also waits on scaled time. The flag stays set until GameOver has been entered.
        yield return new WaitForSeconds(1f );
        guiManager.FadeOutMGCounter();
        ChangeGameState( GameState.GameOver );
        _startedGameOver	= false;
    }
    
    public bool CheckIfAttractMode()
    {
        return _gameState == GameState.Attract;
    }
    
    public bool CheckIfBeatGame()
    {
        return _gameState == GameState.BeatGame;
    }
    
    public bool CheckIfChallengeMode()
    {
        // ChallengeSetup counts as well, so pause and absorber checks already accept the set-up
        // frame.
        return _gameState == GameState.Challenge || _gameState == GameState.ChallengeSetup;
    }
    
    public bool CheckIfCredits()
    {
        return _gameState == GameState.Credits;
    }
    
    public bool CheckIfGameEnd()
    {
        return _gameState == GameState.GameEnd;
    }
    
    public bool CheckIfGameOver()
    {
        return _gameState == GameState.GameOver;
    }
    
    public bool CheckIfGamePaused()
    {
        return _gameState == GameState.Paused;
    }
    
    public bool CheckIfGameReprieve()
    {
        return _gameState == GameState.Reprieve;
    }
    
    public bool CheckIfGameRunning()
    {
        return _gameState == GameState.Play;
    }
    
    public bool CheckIfGameSetup()
    {
        return _gameState == GameState.Setup;
    }
    
    public bool CheckIfLevelStart()
    {
        return _gameState == GameState.LevelStart;
    }
    
    public bool CheckIfPlayerDeath()
    {
        return _gameState == GameState.PlayerDeath;
    }
    
    public bool CheckIfPauseAllowed()
    {
        // Any other state, including BeatGame, Reprieve and PlayerDeath, rejects the pause.
        return CheckIfGameRunning() || CheckIfGameEnd() || CheckIfChallengeMode();
    }
    
    public bool CheckIfComboResetAllowed()
    {
        // In a challenge the challenge mode decides alone. Otherwise the click-spam window must be
        // over and the state must be neither Reprieve nor BeatGame. For example, a 3 s reprieve
        // plus a 0.5 s delay blocks resets for 3.5 real seconds.
        bool	isNotReprieve	= !CheckIfGameReprieve();
        bool	isClickSpamTime	= CheckIfClickSpamTimeOver();
        bool	isNotBeatGame	= !CheckIfBeatGame();
        if( CheckIfChallengeMode() )
        {
            return challengeMode.CheckIfComboResetAllowed();
        }
        return isClickSpamTime && isNotReprieve && isNotBeatGame;
    }
    
    public bool CheckIfExtraLifeAllowed()
    {
        // Extra lives are allowed in Play, Attract, Reprieve, PlayerDeath, LevelStart and Setup.
        // GameEnd, BeatGame, GameOver and challenges are excluded.
        return CheckIfGameRunning() || CheckIfAttractMode() || CheckIfGameReprieve() || CheckIfPlayerDeath() || CheckIfLevelStart() || CheckIfGameSetup();
    }
    
    public bool CheckIfAllowAbsorber()
    {
        // Absorbers are allowed in every listed play-related state. Paused, Credits, Tutorial and
        // Resuming are left out.
        return CheckIfGameRunning() || CheckIfAttractMode() || CheckIfGameOver() || CheckIfGameReprieve() || CheckIfGameEnd() || CheckIfPlayerDeath() || CheckIfLevelStart() || CheckIfGameSetup() || CheckIfBeatGame() || CheckIfChallengeMode();
    }
    
    public bool CheckIfPlayerInputAllowed()
    {
        // Input is accepted in every state except Attract, Paused, Credits, Tutorial and Resuming.
        return CheckIfGameRunning() || CheckIfGameOver() || CheckIfGameReprieve() || CheckIfGameEnd() || CheckIfLevelStart() || CheckIfPlayerDeath() || CheckIfLevelStart() || CheckIfGameSetup() || CheckIfBeatGame() || CheckIfChallengeMode();
    }
    
    public bool CheckIfShouldPlayGameSfx()
    {
        return !CheckIfGameOver();
    }
    
    public bool CheckIfWasChallengeMode()
    {
        // Remains true after leaving Challenge until a Play or GameEnd state is left and replaces
        // the record.
        return _lastActiveGameState == GameState.Challenge;
    }
    
    public bool CheckIfProChallenge()
    {
        // Reads the profile's record of the last challenge played, so it can be true outside
        // challenge mode.
        return profile.GetLastChallengeModePlayed() == LevelType.Pro;
    }
    
    public int currentComboLength
    {
        get{ return combos.currentComboLength; }
    }
    
    public int powerupFrequency
    {
        get{ return combos.powerupFrequency; }
    }
    
    public LockedCursorMover cursor
    {
        get{ return guiManager.cursor; }
    }
    
    public int enemiesRemaining
    {
        // Pills still needed to finish the level. For example, 20 frags needed with 12 pills
        // counted leaves 8.
        get{ return levels.numFragsNeeded - gameplay.currentPills; }
    }
    
    public int totalLevels
    {// To allow me to enforce certain limits.
        get{ return levels.totalLevels; }
    }
    
    public int currentLevel
    {
        get{ return levels.currentLevel; }
    }
    
    public float pillForce
    {
        get
        {
            // During the bonus round and the finale, pills move at the fixed frenzy speed instead
            // of the level's speed.
            if( CheckIfGameEnd() || CheckIfBeatGame() )
            {
                return gameplaySettings.tabletFrenzySpeed;
            }
            return levels.pillForce;
        }
    }
    public int numPills
    {
        get{ return levels.numPills; }
    }
    public int numTablets
    {
        get{ return levels.numTablets; }
    }
    public int numAntiPowerups
    {
        get{ return levels.numAntiPowerups; }
    }
    public int numFragsNeeded
    {
        get{ return levels.numFragsNeeded; }
    }
    public float bombProbability
    {
        get{ return levels.bombProbability; }
    }
    
    public bool isInvincible
    {
        get{ return powerups.isInvincible; }
    }
    
    public int currentPills
    {
        get{ return gameplay.currentPills; }
    }
    
    public bool gunshipMode
    {
        get{ return guiManager.usingGunship; }
    }
    
    public int currentLives
    {
        get{ return lives.currentLives; }
    }
    
    public Player player
    {
        // Returns null instead of failing when the GUI scene isn't loaded yet.
        get{ return ( guiManager == null ) ? null : guiManager.player; }
    }
    public PlayerProfile profile
    {
        get{ return ProfileManager.GetCurrentProfile(); }
    }
    public ColorSettings colorSettings
    {
        get{ return Settings<ColorSettings>.Instance; }
    }
    public GameSettings gameSettings
    {
        get{ return GameSettings.getSettings(); }
    }
    public GameplaySettings gameplaySettings
    {
        get{ return Settings<GameplaySettings>.Instance; }
    }
    public GlobalHudSettings hudSettings
    {
        get{ return Settings<GlobalHudSettings>.Instance; }
    }
    public MusicSettings musicSettings
    {
        get{ return Settings<MusicSettings>.Instance; }
    }
    public ProgressionSettings progressionSettings
    {
        get{ return Settings<ProgressionSettings>.Instance; }
    }
    public SfxSettings sfxSettings
    {
        get{ return Settings<SfxSettings>.Instance; }
    }
    
    // - - - - - - - - - - - - - - - - - GAME SUBCALLS - - - - - - - - - - - - - - - - //
    private void StartClickSpamTimer()
    {
        _clickSpamTimer		= 0f;
        // The window covers the whole reprieve plus the extra input delay. It is measured in real
        // time by UpdateClickSpamTime.
        _clickSpamTime		= levels.GetTotalReprieveTime() + Settings<GameplaySettings>.Instance.reprieveInputDelay;
    }
    
    private void UpdateClickSpamTime()
    {
        // Uses the same real-time correction as _modeTimer, so slow motion does not stretch the
        // window.
        _clickSpamTimer	+= Time.deltaTime / Time.timeScale;
    }
    
    private bool CheckIfClickSpamTimeOver()
    {
        return _clickSpamTimer > _clickSpamTime;
    }
    
    public void FireAchievementEventIfNotInAttractModeOrGameOver( AchEventType e )
    {
        // BeatGame is also excluded, so no events fire during the finale.
        if( CheckIfAttractMode() || CheckIfGameOver() || CheckIfBeatGame() )
        {
            return;
        }
        Settings<AchievementSettings>.Instance.AchievementEvent( e );
    }
    
    public void FireAchievementEventIfNotInAttractMode( AchEventType e )
    {
        if( CheckIfAttractMode() )
        {
            return;
        }
        Settings<AchievementSettings>.Instance.AchievementEvent( e );
    }
    
    public void ChangeColor( int colorId )
    {
        gameplay.SwitchColor( colorId );
    }
    
    public void SpawnAbsorber( Vector3 position, int colorId )
    {
        gameplay.SpawnAbsorber( position, colorId );
    }
    
    public void BigSplosion( Vector3 pos, int colorId )
    {
        powerups.PlayBombExplosion( pos, colorId );
    }
    
    public void SpawnNewTablet()
    {
        enemies.SpawnNewTablet();
    }
    
    public GameObject SpawnNewEnemy( int color, Vector3 position, Vector3 velocity, bool overrideMax = false )
    {
        return enemies.SpawnNewEnemy( color, position, velocity, overrideMax );
    }
    
    public void DestroyAllEnemies( bool isColorful = true )
    {
        enemies.DestroyAllEnemies( isColorful );
    }
    
    public void DestroyAllEnemiesImmediately()
    {
        enemies.DestroyAllEnemiesImmediately();
    }
    
    public List<Enemy> AllEnemiesInArea( Vector3 position, float radius, GameObject exclude )
    {
        return enemies.AllEnemiesInArea( position, radius, exclude );
    }
    
    public List<Enemy> GetAllOnScreenPills()
    {
        return	enemies.GetAllOnScreenPills();
    }
    
    public List<Enemy> GetAllEnemies()
    {
        return	enemies.GetAllEnemies();
    }
    
    public List<Enemy> GetAllEnemiesBelowShieldLine()
    {
        List<Enemy>		pills		= enemies.GetAllOnScreenPills();
        float			shieldLine	= gameplay.shieldLine.position.y;
        // Iterate backwards so we can delete entries and not mess up the iteration.
        for( int i=pills.Count-1; i>=0; --i )
        {
            // Only pills strictly above the line are dropped. A pill exactly at the shield line's
            // y is kept.
            if( pills[i].transform.position.y > shieldLine )
            {// Remove the enemy from the list since it's above the shield line.
                pills.RemoveAt( i );
            }
        }
        return	pills;
    }
    
    public void KillEnemiesAfterTime()
    {
        enemies.KillEnemiesAfterTime();
    }
    
    public void ShowGame()
    {
        // Needs the GUI scene to be loaded, since guiManager must not be null here.
        guiManager.gameObject.SetActive( true );
        board.gameObject.SetActive( true );
        effects.gameObject.SetActive( true );
    }
    
    public void HideGame()
    {
        guiManager.gameObject.SetActive( false );
        board.gameObject.SetActive( false );
        effects.gameObject.SetActive( false );
    }
    
    public void MakeGUICallout( string content )
    {
        guiManager.AddStringCallout( content, string.Empty );
    }
    
    public void MakeGUICallout( string content, string subContent )
    {
        guiManager.AddStringCallout( content, subContent );
    }
    
    public void ResetLevelCompletely()
    {
        levels.ResetLevelCompletely();
    }
    
    public void TurnOnCombos()
    {
        combos.TurnOnCombos();
    }
    
    public void TurnOffCombos()
    {
        combos.TurnOffCombos();
    }
    
    public LifeIndicator GetLifeIndicator()
    {
        return guiManager.lifeIndicators.GetCurrentIndicator();
    }
    
    public GameObject ExplodePill( Enemy enemy, bool combo = true )
    {
        return powerups.ExplodePill( enemy, combo );
    }
    
    public void ReportMaxLivesBonus()
    {
        // The bonus amount comes from GameSettings, not from the level.
        scoreManager.ReportPointGain( GameSettings.getSettings().maxLivesBonus );
    }
    
    // - - - - - - - - - - - - Begin Gameplay Callback Methods - - - - - - - - - - - - //
    // These methods are called to report success or failure of the player's interaction
    // with the game, such as killing a pill, failing to kill a pill, or killing
    // a certain number of pills of a certain color, leading to a combo break.
    // The rest of the classes should use this one to make those calls as the centralized
    // function will take care of all the point gains and combo resets.
    
    public void ReportFireInput()
    {
        gameplay.FireInput();
    }
    
    public void ReportSameColorEnemyHit( int colorId, Vector3 pos, Vector3 localPos,  
                                           bool countsToProgress = true, bool combo = true )
    {
        // Both flags default to true, so callers opt out of level progress or combo credit
        // explicitly.
        gameplay.SameColorEnemyHit( colorId, pos, localPos, countsToProgress, combo );
    }
    
    public void ReportDifferentColorEnemyHit( int colorId, Vector3 pos, Vector3 localPos )
    {
        gameplay.DifferentColorEnemyHit( colorId, pos, localPos );
    }
    
    public void ReportFireJam()
    {
        gameplay.FireJam();
    }
    
    public void ReportMiss( Vector3 pos )
    {
        gameplay.Miss( pos );
    }
    
    public void ReportPowerupActivation()
    {
    }
    
    public void ReportEnemyWarning( Enemy enemy )
    {
        gameplay.EnemyWarning( enemy );
    }
    
    public void ReportShieldImpact()
    {
        gameplay.ShieldImpact();
    }
    
    public void ReportShieldImpactKill( int color, Vector3 position )
    {
        gameplay.ShieldImpactKill( color, position );
    }
    
    public void ReportPowerupShieldImpact( int color, Vector3 position )
    {
        gameplay.PowerupShieldImpact( color, position );
    }
    
    public void ReportKillZoneCollision( GameObject obj )
    {
        gameplay.KillZoneCollision( obj );
    }
    
    public void ReportPatternIdKill( ulong patternId, Vector3 pos )
    {
        // Forwarded to the pattern manager, which tracks kills by pattern id.
        patternManager.PatternIdKill( patternId, pos );
    }
    
    public void ReportEnemyDied( Enemy e )
    {
        enemies.EnemyDied( e );
    }
    
    public void ReportDestroyedForReprieve( TriggerFragFx enemy, Vector3 pos, bool isColorful, int colorId )
    {
        // Reprieve destructions go through gameplay rather than the normal hit callbacks.
        gameplay.DestroyForReprieve( enemy, pos, isColorful, colorId );
    }
}
