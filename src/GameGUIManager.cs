/*
 * Drives the in-game HUD: score and counters, queued callouts, floating point popups, death and
 * game-over flashes, and palette fades. On start it either loads the "Game" scene additively and
 * then activates, or activates directly. Update then finds the GameManager lazily and rolls the
 * shown score toward the real one each frame. Popups come from a list pool: spawn methods take
 * entry 0 and remove it, and a coroutine puts it back after the display time. Level colors index
 * _palettesToUse, chosen by colorblindness setting, with the level plus an offset, wrapping by
 * modulo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VisualizerStudio;

public class GameGUIManager : MonoBehaviour 
{
	#region Initialization
	/// <summary>
	/// Read from the global HUD settings on every access, not cached. FlashWhite drives the white
	/// flash by writing this object's color.
	/// </summary>
	public GeometricPrimitive deathFlasher
	{
		get { return Settings<GlobalHudSettings>.Instance.overlaySettings.deathFlasher; }
	}

	#region public variables
	/// <summary>
	/// Text meshes whose renderers are switched on and off to show or hide HUD fields. Update
	/// rewrites score, level and fragsRemaining once a GameManager is known.
	/// </summary>
	public TextMesh score;
	public TextMesh level;
	public TextMesh combo;
	public TextMesh fragsRemaining;
	public TextMesh hitsNeeded;
	public TextMesh attractMode;
	public TextMesh tabFrenzyText;
	public TextMesh tabFrenzyNumber;
	/// <summary>
	/// Tablets cleared during the tablet frenzy, shown in tabFrenzyNumber. DeathEffects resets it
	/// to 0 on game over, and SpawnMgDisplay adds one per call while the mg counter is active.
	/// </summary>
	private int _tabletsCleared;

	/// <summary>
	/// Split into _phrases in ActivateManager on both CRLF and LF. StringSplitOptions.None keeps
	/// empty lines, so a trailing newline adds an empty phrase that the random picks can return.
	/// </summary>
	public TextAsset comboPhraseFile;

	public string maxComboMessage;
	private string[] _phrases;

	public AnimatedComboBar comboBar;
	public LevelIndicator levelIndicator;
	public LifeIndicators lifeIndicators;
	public BonusMGCounter mgCounter;

	/// <summary>
	/// Palette id that DeathEffects fades to on a death with lives left, before
	/// FadeBackToLevelColor restores the level palette.
	/// </summary>
	public int whiteColorPalette;
	public int[] defaultColorPalettes;
	public int[] deuteranopiaColorPalettes;
	/// <summary>
	/// SetInitialColor assigns one of these arrays straight to _palettesToUse. The palette index
	/// formulas need it to be non-empty, since they take a modulo by its length.
	/// </summary>
	public int[] protanopiaColorPalettes;
	public int[] tritanopiaColorPalettes;
	
	public Animation deathAnimation;
	public Animation gameOverAnimation;
	public Animation matchColorsAnimation;

	public Camera gameCamera;

	private GameManager _gameManager;
	private ScoreManager _scoreManager;

	public PointsPopup pointsDisplayPrefab;
	public float pointDisplayForwardDelta = 10;
	public int minDisplayDistance = 3;

	/// <summary>
	/// Only idle popups sit in _pointDisplayPool. While popups are in flight, Update keeps
	/// instantiating one per frame until the idle count reaches this value again.
	/// </summary>
	public int pointDisplayPoolMax = 15;
	private List<PointsPopup> _pointDisplayPool = new List<PointsPopup>();

	public LockedCursorMover cursor;
	public LockedCursorMover gunship;

	public Gunship gunshipController;
	public Transform gunshipSpawnPos;

	public LevelStatDisplay levelStatDisplayPrefab;

	public LevelUpEffectController levelUpEffectController;
	public Animation levelUpEffect;
	public Transform levelUpStartPos;
	public Transform levelUpEndPos;

	public LevelProgressionController levelProgressionFill;

	private int _displayScore;
	private int[] _palettesToUse;
	/// <summary>
	/// True for levelUpTweenDuration seconds after each death (see AcceptDeathAndMoveOn).
	/// DoComboLossCallout is silent while it is set.
	/// </summary>
	private bool _dealingWithDeath;
	/// <summary>
	/// Set by SetAttractMode. StartGame reads it to show or hide the HUD, and SetGunshipMaybe reads
	/// it to decide whether the gunship may be used.
	/// </summary>
	private bool _inAttractMode;
	public bool usingGunship
	{
		get { return _usingGunship; }
	}

	public Callout calloutObj;
	public Callout coloredCalloutObj;
	public MenuController pauseMenu;
	#endregion

	void Start()
	{
		// Application.loadedLevelName names the scene loaded non-additively, so it equals
		// "GameGUI" only when this scene was opened as the main level.
		if ( CheckIfGameGUILoadedFirst() )
		{
			//Hack implemented, relies on there being a gui element on game session start
			//Load game scene manually on first load
			StartCoroutine( LoadGameScene() );
			
			// If the level name is GameGUI, the game\GUI
			// scene loaded the GUI scene first and we're
			// in an appropriate state.
		}
		else
		{
			// We don't need to do anything, and can
			// just activate this manager.
			ActivateManager();
		}
	}
	void OnEnable()
	{
		if ( !CheckIfGameGUILoadedFirst() )
		{
		}
	}
	#endregion
	
	#region Game Start
	/// <summary>
	/// Loads "Game" additively and polls each frame until it is done, then waits a third of a
	/// second. It then sets colors, activates, reparents under the "Game" object and starts the
	/// game. _gameManager is only assigned by FindManagers, which Update calls while the field is
	/// null. The final call therefore depends on the loaded scene's GameManager having been found
	/// during these waits.
	/// </summary>
	IEnumerator LoadGameScene()
	{
		AsyncOperation load = Application.LoadLevelAdditiveAsync("Game");
		while ( !load.isDone )
		{
			yield return 0;
		}

		yield return new WaitForSeconds( 0.33f );
		SetInitialColor();

		ActivateManager();
		ReparentHudHack();

		_gameManager.StartGameOnLoad();
		
	}

	/// <summary>
	/// Needs an active object named "Game" in the loaded scenes. The HUD is put at a fixed local
	/// offset under it.
	/// </summary>
	void ReparentHudHack()
	{
		transform.parent = GameObject.Find( "Game" ).transform;
		transform.localPosition = new Vector3( 0, 5.266521f, 40 );
	}

	bool CheckIfGameGUILoadedFirst()
	{
		if ( Application.loadedLevelName == "GameGUI" )
			return true;

		return false;
	}

	/// <summary>
	/// Resets per-session state, parses the phrase file and adopts the scene's game camera. It
	/// pre-creates five pooled popups and hides the three transition animations until
	/// PlayTransitionAnimation or PlayMatchColorsAnimation turn them on. It runs from Start, or
	/// from LoadGameScene once the Game scene is loaded.
	/// </summary>
	void ActivateManager()
	{
		// Keep an offset of how many more times we want to dip our
		// toes into uncolored space before starting to go through
		// the palettes again.
		colorPaletteOffset = 0;
		_calloutQueue = new List<CalloutParameters>();
		_phrases = comboPhraseFile.text.Split( new string[] { "\r\n", "\n" }, StringSplitOptions.None );
		_dealingWithDeath = false;
		_displayScore = 0;

		ReparentCamera();
		if ( _statDisplay != null )
		{
			Destroy( _statDisplay );
		}

		// Popups are parked at levelUpStartPos under this HUD. Update tops the pool up to
		// pointDisplayPoolMax afterwards.
		for ( int i = 0; i < 5; ++i )
		{
			PointsPopup popup = Instantiate( pointsDisplayPrefab, levelUpStartPos.position, Quaternion.identity ) as PointsPopup;
			popup.transform.parent = transform;
			_pointDisplayPool.Add( popup );
		}

		deathAnimation.gameObject.SetActive( false );
		gameOverAnimation.gameObject.SetActive( false );
		matchColorsAnimation.gameObject.SetActive( false );
	}

	/// <summary>
	/// Applies the palette and shows the HUD fields, or hides them in attract mode. It also hides
	/// the tablet-frenzy text and mg counter, then decides between cursor and gunship.
	/// </summary>
	public void StartGame()
	{
		SetInitialColor();

		attractMode.renderer.enabled = _inAttractMode;
		if ( !_inAttractMode )
		{
			ActivateGUIElements();
		}
		else
		{
			DeactivateGUIElements();
		}

		tabFrenzyText.renderer.enabled = false;
		tabFrenzyNumber.renderer.enabled = false;
		SetMGCounterActive( false );

		SetGunshipMaybe();
	}

	void ActivateGUIElements()
	{
		// The chained assignment sets all three renderers to the same value.
		fragsRemaining.renderer.enabled = hitsNeeded.renderer.enabled = score.renderer.enabled = true;
		comboBar.gameObject.SetActive( true );
		
		if ( lifeIndicators != null )
		{
			lifeIndicators.gameObject.SetActive( true );
			lifeIndicators.InitialGameSetup();
		}
	}

	public void DeactivateGUIElements()
	{
		fragsRemaining.renderer.enabled = hitsNeeded.renderer.enabled = score.renderer.enabled = false;
		comboBar.gameObject.SetActive( false );

		if ( lifeIndicators != null )
		{
			lifeIndicators.gameObject.SetActive( false );
		}
	}

	private bool _usingGunship;
	/// <summary>
	/// The gunship is used only outside attract mode and only when the current profile has the
	/// "Gunship" product equipped. It is spawned only if not already active, so repeated StartGame
	/// calls don't rebuild it. Without it, the cursor comes back, and an active gunship persists
	/// its weapons before it is switched off.
	/// </summary>
	void SetGunshipMaybe()
	{
		Product gunshipProduct = Settings<ProductSettings>.Instance.GetProductByName( "Gunship" );
		ProductInfo gunshipInfo = ProfileManager.GetCurrentProfile().GetProductInfo( gunshipProduct );
		
		_usingGunship = (!_inAttractMode && ProfileManager.GetCurrentProfile().GetEquippedPowerups().Contains( gunshipInfo ));

		if ( _usingGunship )
		{
			if ( !gunship.gameObject.activeSelf )
			{
				StartCoroutine( SpawnGunship() );
			}
		}
		else
		{
			cursor.gameObject.SetActive( true );
			if ( gunship.gameObject.activeSelf )
			{
				gunshipController.PersistAndResetWeapons();
				gunship.gameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Same teardown as the non-gunship branch of SetGunshipMaybe, but leaves the cursor as it is.
	/// </summary>
	public void ClearGunship()
	{
		if ( gunship.gameObject.activeSelf )
		{
			gunshipController.PersistAndResetWeapons();
			gunship.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Swaps the cursor for the gunship, places it at the spawn point, then waits for the gunship's
	/// own Construct coroutine to finish.
	/// </summary>
	IEnumerator SpawnGunship()
	{
		cursor.gameObject.SetActive( false );
		gunship.gameObject.SetActive( true );
		gunship.transform.position = gunshipSpawnPos.position;
		yield return StartCoroutine( gunshipController.Construct() );
	}

	/// <summary>
	/// Any setting value not listed in the switch leaves _palettesToUse unchanged.
	/// </summary>
	public void SetInitialColor()
	{
		switch ( ProfileManager.GetCurrentProfile().colorblindnessSetting )
		{
			case COLORBLINDNESS_SETTING.NONE:
				SetDefaultPalettes();
				break;
			case COLORBLINDNESS_SETTING.PROTANOPIA:
				_palettesToUse = protanopiaColorPalettes;
				break;
			case COLORBLINDNESS_SETTING.DEUTERANOPIA:
				_palettesToUse = deuteranopiaColorPalettes;
				break;
			case COLORBLINDNESS_SETTING.TRITANOPIA:
				_palettesToUse = tritanopiaColorPalettes;
				break;
		}

		//if the color is already non-zero, there is an active scene (i.e. we're loading from a death, dialog screen, etc)
		if ( ColorManager.instance.GetPaletteId() == 0 )
		{
			// Fades to the first palette of the chosen set over one second.
			ColorManager.instance.FadeToPalette( _palettesToUse[ 0 ], 1.0f );	
		}
	}

	public void PlayLevelUpColorFade()
	{
		PlayLevelUpColorFade( _currentLevel );
	}

	public void PlayLevelUpColorFade( int level )
	{
		// Example: level 3, offset 0, four palettes gives index (2+0)%4 = 2; level 5 wraps to
		// index 0. C#'s % keeps the sign, so level - 1 + offset must not be negative.
		int paletteToUse = _palettesToUse[ ( ( level - 1 ) + colorPaletteOffset ) % _palettesToUse.Length ];
		ColorManager.instance.FadeToPalette( paletteToUse, GameSettings.getSettings().levelUpTweenDuration );
	}

	public void SetDefaultPalettes()
	{
		// Builds ids 1..N from the profile's unlocked count; for example, 3 unlocked gives
		// {1,2,3}. Id 0 is left out: SetInitialColor treats palette 0 as "no color yet", and
		// SetWhitePalette fades to it.
		int numUnlockedPalettes = ProfileManager.GetCurrentProfile().GetUnlockedPaletteCount();
		int[] palettes = new int[ numUnlockedPalettes ];
		for ( int i = 0; i < palettes.Length; ++i )
		{
			palettes[ i ] = i + 1;
		}
		_palettesToUse = palettes;
	}

	#endregion
	
	#region Update
	void Update ()
	{
		// Searches every frame until a Player exists. SpawnDisplay reads this player's colorId.
		if( _thePlayer == null && FindObjectsOfType(typeof(Player)).Length > 0)
		{
			_thePlayer = FindObjectsOfType(typeof(Player))[0] as Player;
		}

		// At most one popup is created per frame while the idle pool is below its maximum.
		if ( _pointDisplayPool.Count < pointDisplayPoolMax )
		{
			PointsPopup popup = Instantiate( pointsDisplayPrefab, levelUpStartPos.position, Quaternion.identity ) as PointsPopup;
			popup.transform.parent = transform;
			_pointDisplayPool.Add( popup );
		}

		if ( _gameManager != null )
		{
			// When the real score is zero, as in a new game, the display snaps to zero instead of
			// lerping down.
			if ( _scoreManager.currentScore == 0 )
			{
				_displayScore = 0;
			}

			// Example counting up with scoreLerpSpeed 0.1: from 0 toward 1000 gives 100, then 190,
			// and so on. Once the gap is 1 or less, the check below sets the exact score.
			_displayScore = Mathf.CeilToInt( Mathf.Lerp( _displayScore, _scoreManager.currentScore, GameSettings.getSettings().scoreLerpSpeed ) );
			if ( Mathf.Abs( _displayScore - _scoreManager.currentScore ) < 2 )
			{
				_displayScore = _scoreManager.currentScore;
			}

			// "{0:n0}" adds group separators and no decimals, per the current culture; 12345
			// becomes "12,345" in en-US.
			score.text = string.Format("{0:n0}", _displayScore);

			// The level field shows the GameManager's numPills. The level number itself goes to
			// levelIndicator.
			level.text = _gameManager.numPills.ToString();
			fragsRemaining.text = _gameManager.enemiesRemaining.ToString();
			levelIndicator.SetNumber( _currentLevel );

			// The game mode is read from PlayerPrefs each frame and cast to GameMode. Without the
			// key, the indicator keeps whatever mode it had.
			if ( PlayerPrefs.HasKey( "LastPlayedMode" ) )
			{
				levelIndicator.SetGameMode( (GameMode)PlayerPrefs.GetInt( "LastPlayedMode" ) );
			}
		}
		else
		{
			// Until a GameManager exists, the search is retried every frame.
			FindManagers();
		}
	}
	#endregion
	
	#region Camera
	/// <summary>
	/// If a "Game Camera" exists, the HUD moves under it, keeping its local offset, and the camera
	/// it came with is destroyed. Then the cursor, the gunship and the HUD cursor settings are all
	/// pointed at that camera, and the player, if any, is given the cursor as its mover.
	/// </summary>
	void ReparentCamera()
	{
		Camera oldCam = gameCamera;
		// Captured before reparenting, because assigning parent keeps world position and would
		// change localPosition.
		Vector3 pos = transform.localPosition;

		if ( GameObject.Find( "Game Camera" ) != null )
		{
			gameCamera = GameObject.Find( "Game Camera" ).camera;
			transform.parent = gameCamera.transform;
			transform.localPosition = pos;
			Destroy( oldCam.gameObject );
		}

		cursor.cameraToUse = gameCamera;
		gunship.cameraToUse = gameCamera;

		if ( GameObject.Find( "Player" ) != null )
		{
			( FindObjectOfType( typeof( Player ) ) as Player ).SetMyMover( cursor );
		}

		Settings<GlobalHudSettings>.Instance.cursorSettings.RegisterCamera( gameCamera );
	}

	public Camera GetCamera()
	{
		return gameCamera;
	}
	#endregion
	
	#region Unclear purpose
	/// <summary>
	/// Also parents the HUD under the GameManager found. Callers invoke this only while
	/// _gameManager is null, so the reparent happens once per manager found.
	/// </summary>
	void FindManagers()
	{
		GameManager newSessionGameManager = (GameManager)FindObjectOfType(typeof(GameManager));
		
		if( newSessionGameManager != null )
		{
			_gameManager = newSessionGameManager;
			_scoreManager = _gameManager.scoreManager;
			ReparentHud();
		}
	}

	/// <summary>
	/// Returns the field as is, possibly null. The private _game property searches when it is null.
	/// </summary>
	public GameManager gameManager
	{
		get { return _gameManager; }
	}
	void ReparentHud()
	{
		transform.parent = _gameManager.transform;
	}
	#endregion
	
	#region camera shake
	/// <summary>
	/// DontRequireReceiver means no error if nothing on the camera handles the message.
	/// _gameManager must already be set.
	/// </summary>
	public void ShakeCamera()
	{
		_gameManager.gameCamera.SendMessage("ShakeCamera", SendMessageOptions.DontRequireReceiver);
	}

	public void ShakeCameraSmall()
	{
		_gameManager.gameCamera.SendMessage("ShakeCameraSmall", SendMessageOptions.DontRequireReceiver);
	}
	#endregion

	#region Point Display
	/// <summary>
	/// Both overloads forward to SpawnDisplay unchanged.
	/// </summary>
	public void SpawnPointsDisplay( Vector3 pos, int points, int combo, bool colorized )
	{
		SpawnDisplay( pos, points, combo, colorized );
	}

	public void SpawnPointsDisplay( Vector3 pos, int points, int combo, bool colorized, string comboText )
	{
		SpawnDisplay( pos, points, combo, colorized, comboText );
	}

	/// <summary>
	/// When the pool is empty, nothing happens at all, not even the counter update, because the
	/// check comes first. While the mg counter is visible, each call adds mgVal to it and counts
	/// one tablet toward the frenzy total.
	/// </summary>
	public void SpawnMgDisplay( Vector3 pos, int mgVal )
	{
		if ( _pointDisplayPool.Count <= 0 )
		{
			return;
		}

		if ( mgCounter.gameObject.activeSelf )
		{
			mgCounter.AddToTargetValue( (ulong)mgVal );
			_tabletsCleared++;
			_game.scoreManager.ReportTabletFrenzyCount( 1 );
			tabFrenzyNumber.text = string.Empty + _tabletsCleared;
		}

		PointsPopup newDisplay = _pointDisplayPool[ 0 ];

		newDisplay.transform.position = pos;
		newDisplay.transform.Translate( Vector3.forward * pointDisplayForwardDelta );
		// The popup gets 0 as its point value and "<mgVal>mg" as its text; for example, 40 shows
		// "40mg".
		newDisplay.SetDisplayAndPlay( 0, mgVal + "mg", string.Empty );
		newDisplay.enabled = true;
		_pointDisplayPool.Remove( newDisplay );

		StartCoroutine( MoveUpScore( newDisplay ) );
	}

	/// <summary>
	/// Hiding just deactivates the counter. Showing also resets its target to 0 before fading it
	/// in.
	/// </summary>
	public void SetMGCounterActive( bool nowActive )
	{
		mgCounter.gameObject.SetActive( nowActive );
		if ( !nowActive )
		{
			return;
		}

		mgCounter.SetTargetValue( 0 );
		mgCounter.FadeIn();
	}

	/// <summary>
	/// Hides the frenzy text at once but leaves the counter object active; its fade is left to
	/// BonusMGCounter.
	/// </summary>
	public void FadeOutMGCounter()
	{
		tabFrenzyText.renderer.enabled = false;
		tabFrenzyNumber.renderer.enabled = false;
		mgCounter.FadeOut();
	}

	/// <summary>
	/// Returns a popup to the pool after 110% of the display time. Unlike MoveUpScore, it has no
	/// tween and no point report.
	/// </summary>
	IEnumerator MoveUpMg( PointsPopup popup )
	{
		yield return new WaitForSeconds( GameSettings.getSettings().pointDisplaySeconds * 1.1f );

		popup.transform.position = levelUpStartPos.position;
		popup.enabled = false;
		_pointDisplayPool.Add( popup );
	}

	public void SpawnDisplay( Vector3 pos, int pointVal, int combo, bool colorized )
	{
		SpawnDisplay( pos, pointVal, combo, colorized, string.Empty );
	}

	/// <summary>
	/// A hit is dropped silently when no idle popup is left. Nothing is shown when there are no
	/// points and no combo text.
	/// </summary>
	public void SpawnDisplay( Vector3 pos, int pointVal, int combo, bool colorized, string comboText )
	{
		if ( _pointDisplayPool.Count <= 0 )
		{
			return;
		}

		// Don't display anything if we don't have anything to show
		if ( pointVal <= 0 && comboText == string.Empty )
		{
			return;
		}

		// Grab one out of the pool
		PointsPopup newDisplay = _pointDisplayPool[ 0 ];

		newDisplay.transform.position = pos;
		newDisplay.transform.Translate( Vector3.forward * pointDisplayForwardDelta );

		// The number is shown only when pointVal + combo is positive; for example, 50 and 10 show
		// "60". With 0 points and combo text, only the text appears.
		string pointsMessage = string.Empty;
		if ( pointVal + combo > 0 )
		{
			pointsMessage += pointVal + combo;
		}

		newDisplay.SetDisplayAndPlay( pointVal + combo, pointsMessage, comboText );
		newDisplay.enabled = true;

		//Randomly Change Colors
		TextColorChanger[] colorChangers = newDisplay.gameObject.GetComponentsInChildren<TextColorChanger>();
		
		// Uncolorized popups use a static color. Either way, each changer receives the player's
		// colorId, so _thePlayer must have been found by Update.
		for(int k = 0; k < colorChangers.Length; k++)
		{
			colorChangers[k].useStaticColor = !colorized;
			colorChangers[k].ColorChange(_thePlayer.colorId);
		}
		
		_pointDisplayPool.Remove( newDisplay );

		StartCoroutine( MoveUpScore( newDisplay ) );
	}

	/// <summary>
	/// Tweens the popup up by pointDisplayDelta in local space, then reports its points at the
	/// start or the end depending on shouldReportPointsImmediately. The wait is 10% longer than the
	/// tween, so the move ends before the popup is parked back at levelUpStartPos, disabled and
	/// appended to the pool.
	/// </summary>
	IEnumerator MoveUpScore( PointsPopup popup )
	{
		iTween.MoveBy( popup.gameObject, iTween.Hash(
			"time", GameSettings.getSettings().pointDisplaySeconds,
			"y", GameSettings.getSettings().pointDisplayDelta,
			"easeType", "easeOutQuad",
			"islocal", true ) );

		if ( GameSettings.getSettings().shouldReportPointsImmediately )
		{
			ReportPoints( popup );
		}

		yield return new WaitForSeconds( GameSettings.getSettings().pointDisplaySeconds * 1.1f );

		if ( !GameSettings.getSettings().shouldReportPointsImmediately )
		{
			ReportPoints( popup );
		}

		popup.transform.position = levelUpStartPos.position;
		popup.enabled = false;
		_pointDisplayPool.Add( popup );
	}

	/// <summary>
	/// Adds the popup's points to ScoreManager's score. Update then lerps the shown score toward
	/// it.
	/// </summary>
	void ReportPoints( PointsPopup popup )
	{
		_scoreManager.ReportPointGain( popup.points );
	}

	public void SetColorPaletteToLevelPalette()
	{
		// Same index formula as PlayLevelUpColorFade, but the fade is near instant (10 ms).
		ColorManager.instance.FadeToPalette( _palettesToUse[ ( ( _currentLevel - 1 ) + colorPaletteOffset ) % _palettesToUse.Length ], 0.010f );
	}
	#endregion
	
	#region level stats
	/// <summary>
	/// levelStatDisplayCountdownHolder is shared by every running ShowLevelStatDelayed, and each
	/// one decrements it. A new call therefore resets the wait for any that are still counting.
	/// </summary>
	public void SpawnLevelStatDisplay( List<LevelStatInfo> stats, Callback.intDelegate callback = null )
	{
		levelStatDisplayCountdownHolder = GameSettings.getSettings().levelStatDisplayDelay;
		StartCoroutine( ShowLevelStatDelayed( stats, callback ) );
	}

	private float levelStatDisplayCountdownHolder;
	private LevelStatDisplay _statDisplay;
	/// <summary>
	/// Counts down by frame time, then instantiates the stat display. It is stored in _statDisplay
	/// so GameOver can destroy it.
	/// </summary>
	IEnumerator ShowLevelStatDelayed( List<LevelStatInfo> stats, Callback.intDelegate callback = null )
	{
		while ( levelStatDisplayCountdownHolder > 0 )
		{
			levelStatDisplayCountdownHolder -= Time.deltaTime;
			yield return true;
		}

		_statDisplay = Instantiate( levelStatDisplayPrefab ) as LevelStatDisplay;
		_statDisplay.Initialize( stats, callback );
	}
	#endregion
	
	#region level up stuff
	public void CompleteCourse()
	{
		// Clearing first means the new callout is not queued behind older ones.
		ClearCallouts();
		AddStringCallout( "Section cleared", string.Empty );
		FlashProgressionFill();
	}

	/// <summary>
	/// Flashes white for 0.15 s with no animation, hides the HUD fields and plays the win sound.
	/// </summary>
	public void BeatGame()
	{
		ClearCallouts();
		AddStringCallout( Settings<GameplaySettings>.Instance.beatGameCallout, string.Empty );
		FlashProgressionFill();
		QuickFlashAndAnimation( null, 0.15f );
		DeactivateGUIElements();
		Settings<SfxSettings>.Instance.PlaySound( "GameWinExplosion" );
	}

	public void DeathEffects( bool moreLives, bool shouldDoTabletFrenzy = true )
	{
		// With this setting on, every death effect is skipped, but only in the editor.
		if ( GameSettings.getSettings().shouldNotFadeToWhite && Application.isEditor )
		{
			return;
		}

		// StopCoroutine(string) only stops coroutines started by name. That is why this one and
		// FadeBackToLevelColor are started with strings: a new death restarts the window rather
		// than stacking it.
		StopCoroutine( "AcceptDeathAndMoveOn" );
		StartCoroutine( "AcceptDeathAndMoveOn" );

		ClearCallouts();

		// A death with lives left plays the death animation, and a final one plays game over. With
		// tablet frenzy off, the death animation plays regardless.
		Animation animationToPlay = moreLives ? deathAnimation : gameOverAnimation;
		
		if ( !shouldDoTabletFrenzy )
			animationToPlay = deathAnimation;
		
		float flickerSpeed = moreLives ? 0.15f : Settings<GlobalHudSettings>.Instance.gameEndEffectsDuration;

		QuickFlashAndAnimation( animationToPlay, flickerSpeed );

		if ( !moreLives )
		{
			// On game over, music follows time scale for half the game-over clip's length. The
			// screen goes greyscale, and with tablet frenzy the frag fields give way to a zeroed
			// frenzy count. It returns before the white-and-back palette fade, which only deaths
			// with lives left get.
			Settings<MusicSettings>.Instance.RespectTimeScale( gameOverAnimation.clip.length * 0.5f );
			gameManager.GameOverPause( flickerSpeed );
			TurnGreyscaleOn();
			levelProgressionFill.ResetDisplay();

			if ( shouldDoTabletFrenzy )
			{
				fragsRemaining.renderer.enabled = false;
				hitsNeeded.renderer.enabled = false;
				_tabletsCleared = 0;
				tabFrenzyText.renderer.enabled = true;
				tabFrenzyNumber.renderer.enabled = true;
				tabFrenzyNumber.text = "0";
			}
			return;
		}

		StopCoroutine( "FadeBackToLevelColor" );

		// Fades to white over half the tween duration. FadeBackToLevelColor waits that same half
		// before fading back, so together they take one full levelUpTweenDuration.
		ColorManager.instance.FadeToPalette( whiteColorPalette, GameSettings.getSettings().levelUpTweenDuration / 2 );
		StartCoroutine( "FadeBackToLevelColor" );
	}

	/// <summary>
	/// Activates, rewinds and plays the animation, polling isPlaying each frame. Afterwards it
	/// rewinds and deactivates it, so it is hidden and at its start for the next play.
	/// </summary>
	IEnumerator PlayTransitionAnimation( Animation animation )
	{
		animation.gameObject.SetActive( true );
		animation.Rewind();
		animation.Play();
		while ( animation.isPlaying )
		{
			yield return false;
		}
		animation.Rewind();
		animation.gameObject.SetActive( false );
	}

	public void QuickFlashAndAnimation( Animation animationToPlay, float duration )
	{
		StartCoroutine( FlashWhite( animationToPlay, duration ) );
	}

	/// <summary>
	/// Holds opaque white for the given duration, starts the optional animation alongside, then
	/// fades alpha to 0 over 0.5 s. For example, at 0.25 s the alpha is 0.5. It ends fully clear,
	/// in case the last frame stopped short.
	/// </summary>
	IEnumerator FlashWhite( Animation animationToPlay, float duration )
	{
		deathFlasher.color = Color.white;

		yield return new WaitForSeconds( duration );

		if ( animationToPlay != null )
		{
			StartCoroutine( PlayTransitionAnimation( animationToPlay ) );			
		}

		float timer = 0;
		float fadeDuration = 0.5f;

		Color initialColor = deathFlasher.color;
		Color finalColor = new Color( initialColor.r, initialColor.g, initialColor.b, 0f );
		while(timer < fadeDuration)
		{
			float timeRatio = timer / fadeDuration;
			deathFlasher.color = Color.Lerp( initialColor, finalColor, timeRatio );
			timer += Time.deltaTime;
			yield return false;
		}

		deathFlasher.color = Color.clear;
	}

	#region Match the Colors
	public void MatchColors()
	{
		// Plays only when the profile has the tutorial on and the animation is not already
		// running.
		if ( matchColorsAnimation.isPlaying || !ProfileManager.GetCurrentProfile().showTutorial )
		{
			return;
		}

		StartCoroutine( PlayMatchColorsAnimation() );
	}

	IEnumerator PlayMatchColorsAnimation()
	{
		matchColorsAnimation.gameObject.SetActive( true );
		matchColorsAnimation.Rewind();
		matchColorsAnimation.Play();
		while ( matchColorsAnimation.isPlaying )
		{
			yield return false;
		}
		matchColorsAnimation.Rewind();
		matchColorsAnimation.gameObject.SetActive( false );
	}
	#endregion

	/// <summary>
	/// After reprieveDuration, fades back to the level palette over half the tween duration.
	/// </summary>
	public IEnumerator FadeBackToLevelColorSlowly()
	{
		yield return new WaitForSeconds( GameSettings.getSettings().reprieveDuration );
		ColorManager.instance.FadeToPalette( _palettesToUse[ ( ( _currentLevel - 1 ) + colorPaletteOffset ) % _palettesToUse.Length ], GameSettings.getSettings().levelUpTweenDuration / 2 );	
	}

	public IEnumerator FadeBackToLevelColor()
	{
		yield return new WaitForSeconds( GameSettings.getSettings().levelUpTweenDuration / 2 );
		ColorManager.instance.FadeToPalette( _palettesToUse[ ( ( _currentLevel - 1 ) + colorPaletteOffset ) % _palettesToUse.Length ], GameSettings.getSettings().levelUpTweenDuration / 2 );	
	}

	/// <summary>
	/// Marks the death window used by DoComboLossCallout. DeathEffects restarts it on every death.
	/// </summary>
	public IEnumerator AcceptDeathAndMoveOn()
	{
		_dealingWithDeath = true;
		yield return new WaitForSeconds( GameSettings.getSettings().levelUpTweenDuration );
		_dealingWithDeath = false;
	}
	#endregion

	#region Callouts
	public void DoComboCallout( int combo )
	{
		// For example, a combo of 5 gives the subtitle "5 X COMBO".
		string subText = combo.ToString() + " X COMBO";
		// Reaching exactly powerupFrequency shows the max-combo message. Otherwise a random phrase
		// is picked; the index is drawn below _phrases.Length.
		AddCallout( new CalloutParameters( combo == _gameManager.powerupFrequency ? maxComboMessage : _phrases[ UnityEngine.Random.Range( 0, _phrases.Length ) ], subText, true ) );
	}

	public void DoComboLossCallout( int combo )
	{
		if ( _dealingWithDeath )
		{
			return;
		}

		// For example, a combo of 12 gives "12X COMBO".
		AddCallout( new CalloutParameters( "COMBO BREAKER", string.Empty + combo + "X COMBO", false ) );
	}

	public void DoTabletPatternKill( int points )
	{
		AddCallout( new CalloutParameters("TABLETS CLEARED", points.ToString() + " POINTS", true ) );
	}

	public void SetProgressionFill( int currentFrags, int totalFrags, bool colorized )
	{
		// Current is clamped to total; for example, 12 of 10 is sent as 10 of 10.
		levelProgressionFill.SetLerpTarget( Mathf.Min( currentFrags, totalFrags ), totalFrags, colorized );
	}

	public void FlashProgressionFill()
	{
		levelProgressionFill.Flash();
	}

	/// <summary>
	/// Destroys any level stat display, drops pending callouts and resets the plain callout.
	/// </summary>
	public void GameOver()
	{
		Settings<TimeSettings>.Instance.ImmediateSlowAndSpeedUp();

		if ( _statDisplay != null )
		{
			Destroy( _statDisplay.gameObject );
		}

		_calloutQueue.Clear();
		levelProgressionFill.Flash();
		calloutObj.Reset();
	}

	public void ClearCallouts()
	{
		_calloutQueue.Clear();
		coloredCalloutObj.Reset();
		calloutObj.Reset();
	}

	private List<CalloutParameters> _calloutQueue;
	/// <summary>
	/// Plays immediately only when nothing is queued and neither callout object is playing;
	/// otherwise it appends. Checking the queue keeps order first-in first-out, since a new callout
	/// cannot jump ahead of queued ones.
	/// </summary>
	void AddCallout( CalloutParameters parameters )
	{
		if ( _calloutQueue.Count > 0 || calloutObj.IsPlaying() || coloredCalloutObj.IsPlaying() )
		{
			_calloutQueue.Add( parameters );
			return;
		}

		if ( parameters.colorized )
		{
			coloredCalloutObj.SetDisplay( parameters.titleText, parameters.subtitleText );
			coloredCalloutObj.Play();
		}
		else
		{
			calloutObj.SetDisplay( parameters.titleText, parameters.subtitleText );
			calloutObj.Play();
		}
	}

	/// <summary>
	/// Resets both callout objects, then plays the head of the queue on the object matching its
	/// colorized flag and removes it. Each call advances exactly one entry.
	/// </summary>
	void CalloutAnimationComplete()
	{
		calloutObj.Reset();
		coloredCalloutObj.Reset();

		if ( _calloutQueue.Count > 0 )
		{
			CalloutParameters parameters = _calloutQueue[ 0 ];

			if ( parameters.colorized )
			{
				coloredCalloutObj.SetDisplay( parameters.titleText, parameters.subtitleText );
				coloredCalloutObj.Play();
			}
			else
			{
				calloutObj.SetDisplay( parameters.titleText, parameters.subtitleText );
				calloutObj.Play();
			}

			_calloutQueue.RemoveAt( 0 );
		}
	}

	public void UnlockModeCallout( bool isCollege )
	{
		// The subtitle is a random phrase from the phrase file.
		AddCallout( new CalloutParameters( isCollege ? "COLLEGE UNLOCKED" : "PRESSURE UNLOCKED", _phrases[ UnityEngine.Random.Range( 0, _phrases.Length ) ], true ) );
	}

	public void UnlockPowerupCallout( string powerupName )
	{
		AddCallout( new CalloutParameters( powerupName, "UNLOCKED", true ) );
	}

	public void AddStringCallout( string content, string subContent )
	{
		// An empty subContent is replaced by a random phrase. This overload always produces a
		// colorized callout.
		string subTextContent = subContent == string.Empty ? _phrases[ UnityEngine.Random.Range( 0, _phrases.Length ) ] : subContent;
		AddStringCallout( content, subTextContent, true );
	}

	public void AddStringCallout( string content, string subContent, bool colorized )
	{
		AddCallout( new CalloutParameters( content, subContent, colorized ) );
	}

	public void NoPowerupsUsedBonusCallout( int level, int score )
	{
		string message = string.Empty;
		// Levels 1 to 3 get named clears; any other value gets the fallback text.
		switch( level )
		{
			case 1:
				message = "Pro Clear";
				break;
			case 2:
				message = "No Miss Clear";
				break;
			case 3:
				message = "Perfect Clear";
				break;
			default:
				message = "I A M E R R O R";
				break;
		}

		AddCallout( new CalloutParameters( message, "Bonus Points: " + score.ToString(), true ) );
	}
	#endregion
	
	#region player life stuff
	/// <summary>
	/// Resets the fill, the indicator and the shown score, and puts the cursor on or off autopilot.
	/// Showing or hiding the HUD is left to StartGame, which reads _inAttractMode.
	/// </summary>
	public void SetAttractMode( bool mode )
	{
		levelProgressionFill.ResetDisplay();
		levelIndicator.SetAttractMode( mode );
		cursor.SendMessage( "SetAttractMode", mode, SendMessageOptions.DontRequireReceiver );

		cursor.SendMessage( mode ? "ActivateAutoPilot" : "DeactivateAutoPilot", SendMessageOptions.DontRequireReceiver );

		_inAttractMode = mode;
		_displayScore = 0;
		score.text = "0";
	}

	/// <summary>
	/// Pause and Unpause only toggle the cursor's autopilot through SendMessage.
	/// </summary>
	public void Pause()
	{
		cursor.SendMessage( "ActivateAutoPilot", SendMessageOptions.DontRequireReceiver );
	}

	public void Unpause()
	{
		cursor.SendMessage( "DeactivateAutoPilot", SendMessageOptions.DontRequireReceiver );
	}

	public void ShowGameCursor()
	{
		// The cursor shows in attract mode, or whenever the gunship is not in use.
		cursor.gameObject.SetActive( _inAttractMode || !_usingGunship );
	}

	public void HideGameCursor()
	{
		cursor.gameObject.SetActive( false );
	}

	public void Reset()
	{
		levelProgressionFill.ResetDisplay();
		comboBar.Reset();
		cursor.SendMessage( "Reset", SendMessageOptions.DontRequireReceiver );
		ClearCallouts();
	}
	#endregion
	
	#region Color Manipulation
	/// <summary>
	/// Fades to palette 0 over 0.1 s.
	/// </summary>
	public void SetWhitePalette()
	{
		// In case we need to go to white, store the
		// current level color so we can revert to it.
		lastColorPalette = ColorManager.instance.GetPaletteId();

		// Fade to white immediately
		ColorManager.instance.FadeToPalette( 0, 0.100f );
	}

	public void TurnGreyscaleOn()
	{
		SetWhitePalette();
		// Also whitens particle trails, which needs the GameManager to be set.
		gameManager.particleManager.WhiteAllTrails();
	}

	private int lastColorPalette;
	public void TurnGreyscaleOff()
	{
		// Restores the palette stored by SetWhitePalette or SetLastPalette.
		TurnGreyscaleOff( lastColorPalette );
	}

	public void TurnGreyscaleOff( int id )
	{
		ColorManager.instance.FadeToPalette( id, 0.100f );
	}

	public void SetLastPalette( int id )
	{
		lastColorPalette = id;
	}
	#endregion

	#region Helpers
	public Player player
	{
		get { return _thePlayer; }
	}

	private Player _thePlayer;

	/// <summary>
	/// Goes through _game, so reading the level may trigger FindManagers.
	/// </summary>
	private int _currentLevel
	{
		get { return _game.currentLevel; }
	}

	/// <summary>
	/// Set to 0 in ActivateManager and added to level - 1 in every level palette index.
	/// </summary>
	private int colorPaletteOffset;
	/// <summary>
	/// Searches for the GameManager on demand. It can still return null if none exists yet.
	/// </summary>
	private GameManager _game
	{
		get
		{
			if ( _gameManager == null )
			{
				FindManagers();
			}
			return _gameManager;
		}
	}
	#endregion
}
