/*
 * Shows the end-of-game results. Initialize loads the profile's most recent score data into
 * private fields and picks the Pro or normal exit button and bottom section. Construct then either
 * animates the counters or snaps them to their final values. The PlayerPrefs int ScoreLogged
 * tracks submission: 0 means nothing reported, -1 means only the recent boards got the score, and
 * 1 means SubmitScore ran. Deconstruct and replay both submit while the flag is 0 or below. The
 * static lastHighScoreType is written by a leaderboard lookup and polled by the high-score tag
 * display.
 */
using UnityEngine;
using System.Collections;


public class GameOverModalContent : ModalContent
{
	/// <summary>
	/// Static, so it is shared by every instance and kept between openings; it is Pending while the
	/// lookup runs, and SnapToFinal uses whatever value it still holds.
	/// </summary>
	public static HighScoreType lastHighScoreType;
	
	public MenuActionPair replayAction;
	public MenuActionPair exitAction;
	public MenuActionPair submitAction;
	public MenuActionPair tweetAction;
	
	public CountUpText finalScoreMesh;
	public CountUpText maxComboMesh;
	public CountUpText levelMesh;
	public CountUpText mgEarnedMesh;
	
	public RainbowFlasher pharmacyFlasher;
	public RainbowFlasher pharmacyTagFlasher;
	
	public InfoTag pharmacyInfoTag;
	public InfoTag highScoreInfoTag;
	public InfoTag achievementInfoTag;
	
	public GameObject scoreSection;
	public GameObject submitScoreSection;
	
	public KeyboardListener submitName;
	public TextMesh submitNameTextMesh;
	
	/// <summary>
	/// Seconds waited between animation stages, such as after the score count-up and between
	/// bottom-section reveals.
	/// </summary>
	public float hitDelay;
	public int highScorePosition = 20;
	public float submitWaitTime = 5.0f;
	
	public GameObject normalExitButton;
	public GameObject proChallengeExitButton;
	public GameObject normalBottomSection;
	public GameObject proChallengeBottomSection;
	
	public TextMesh modeMesh;
	public TextMesh progressMesh;
	public TextMesh ratingMesh;
	
	private ulong _finalScore;
	private int _maxCombo;
	private int _mgEarned;
	private int _level;
	private Sfx _sfx;
	
	/// <summary>
	/// Timestamp given to every local score report; it is set only when the recent boards are first
	/// fed.
	/// </summary>
	private System.DateTime submitTime;
	//* INITIALIZATIONS * //
	
	private void Start() 
	{
		Settings<MenuSettings>.Subscribe(this);
	}
	
	private void Update()
	{
		// Return submits only while the name-entry section is visible, so on the plain score view
		// the key does nothing.
		if (Input.GetKeyDown (KeyCode.Return) && submitScoreSection.activeSelf)
		{
			Debug.Log ("Submit score?");
			SubmitScore();
		}
	}
	
	public override void Initialize()
	{
		// All three tags start hidden; the animation or SnapToFinal reveals them later.
		pharmacyInfoTag.Hide();
		highScoreInfoTag.Hide();
		achievementInfoTag.Hide();
		
		ActivateExitButton();
		ActivateBottomSection();
		PopulateScoreData();
		PopulatePerformanceData();
		
		base.Initialize();
	}
	
	public override IEnumerator Construct()
	{
		// Counter targets are set again here because the random-values branch of PopulateScoreData
		// leaves them unset.
		UpdateDisplay();
		yield return StartCoroutine(base.Construct());
	}
	
	public override IEnumerator Deconstruct()
	{
		// GetInt returns 0 for a missing key, and -1 means only the recent boards were fed, so
		// both count as an unsubmitted score that closing the modal submits.
		if (PlayerPrefs.GetInt("ScoreLogged") <= 0)
		{
			SubmitScore();
		}
		
		yield return StartCoroutine(base.Deconstruct());
	}
	
	public void OnMenuActionSelected(MenuActionNode action)
	{
		// A pending score is submitted before the level restarts, so the run is not lost.
		if (replayAction.actionId == action.id)
		{
			if (PlayerPrefs.GetInt("ScoreLogged") <= 0)
			{
				SubmitScore();
			}
			
			RestartGame();
		}
		
		if (submitAction.actionId == action.id)
		{
			Debug.Log("Submitting?");
			SubmitScore();
		}
		
		if (tweetAction.actionId == action.id)
		{
			// The score fills the {0:#,0} slot with group separators, e.g. 1234567 becomes
			// 1,234,567 under a culture that uses commas.
			string tweetURL = "http://twitter.com/intent/tweet?text=I%20just%20scored%20{0:#,0}%20points%20playing%20Intake%20by%20@examplestudio!%20Think%20you%20can%20beat%20me?%20http://studio.example/playintake&hashtags=beaggressive";
			string tweetLink = string.Format(tweetURL, _finalScore);
			Application.OpenURL(tweetLink);
		}
	}
	
	private void RestartGame()
	{
		// Without an AttractMode object in the scene the restart is skipped entirely and the modal
		// stays open.
		AttractMode attractMode = FindObjectOfType(typeof(AttractMode)) as AttractMode;
		if(attractMode == null) { return; }
		attractMode.StopAttractMode();
		
		GlobalHudSettings hud = Settings<GlobalHudSettings>.Instance;
		// StartGame is handed to the start sequence as a callback rather than called here.
		hud.DoGameStartSequence(this.StartGame, -1);
		hud.SetOverlayMode(OverlayMode.None);
		hud.HideCursor();
		hud.HideModal();
	}
	
	public void StartGame()
	{
		GameManager game = Settings<GlobalReferenceSettings>.Instance.game;
		if (game == null) { return; }
		
		// The level is reset before the profile's showTutorial choice; normal play first shows the
		// level-up display for the profile's start level.
		game.ResetLevelCompletely();
		bool tutorialState = ProfileManager.GetCurrentProfile().showTutorial;
		
		if (tutorialState)
		{
			game.DoTutorial();
		}else
		{
			Settings<GlobalHudSettings>.Instance.PlayLevelUpSequence(_profile.GetStartLevel());
			game.StartGameNormally();
		}
	}
	
	//* DATA MANIPULATION * //
	
	private void PopulateScoreData()
	{
		if (_scoreData == null)
		{
			//if no score data exists, use random amounts (for debugging purposes)
			_finalScore = (ulong)Random.Range (0, 999999999);
			_maxCombo = _mgEarned = Random.Range (0, 1000);
		}else
		{
			_finalScore = _scoreData.finalScore;
			_maxCombo = _scoreData.highCombo;
			_mgEarned = _scoreData.mgEarned;
			_level = _scoreData.levelReached;
			
			finalScoreMesh.SetTargetValue(_finalScore);
			maxComboMesh.SetTargetValue((ulong)_maxCombo);
			levelMesh.SetTargetValue((ulong)_level);
			mgEarnedMesh.SetTargetValue((ulong)_mgEarned);
			
			// Only the first read after a game (flag 0) pushes the score to the recent and
			// recent-combo boards. The -1 stops a second push if Initialize runs again, while
			// still marking the score as unsubmitted.
			if (PlayerPrefs.GetInt("ScoreLogged") == 0)
			{
				submitTime = System.DateTime.Now;
				
				string recentBoardId = _leaderboardSettings.GetBoardId(SCOREBOARD_TYPE.RECENT);
				string recentComboBoardId = _leaderboardSettings.GetBoardId(SCOREBOARD_TYPE.RECENT_COMBO);
				
				// These reports carry the profile name, not the typed name, with the value
				// formatted with group separators, e.g. 1500 as "1,500".
				LocalScore scoreReport = new LocalScore((long)_finalScore, recentBoardId, _profile.name, string.Format("{0:n0}", _finalScore), submitTime);
				LocalScore comboReport = new LocalScore(_maxCombo, recentComboBoardId, _profile.name, string.Format("{0:n0}", _maxCombo), submitTime);
				scoreReport.ReportScore(null);
				comboReport.ReportScore(null);
				PlayerPrefs.SetInt("ScoreLogged", -1);
			}
			
		}
	}
	
	private void PopulatePerformanceData()
	{
		// PopulateScoreData has set _level from _scoreData; with none it keeps its last value (0 at first).
		int level = _level;
		LevelType mode = _profile.GetLastChallengeModePlayed();
		
		modeMesh.text = mode.ToString () + " mode";
		// Reads e.g. "7 out of 10 levels" when level is 7 and the progression has 10 challenge
		// levels.
		progressMesh.text = level.ToString () + " out of " + Settings<ProgressionSettings>.Instance.numChallengeLevels + " levels";
		ratingMesh.text = Settings<ScoreSettings>.Instance.GetRating(level, mode);
		
	}

	//* VISUAL MANIPULATION * //

	private void UpdateDisplay()
	{
		UpdateScoreDisplay();
		
		// A null referer or one named Checkpoint plays the full reveal; any other referer snaps
		// straight to the final values.
		if (Settings<MenuSettings>.Instance.referer == null || Settings<MenuSettings>.Instance.referer.name == "Checkpoint")
		{
			StartCoroutine(GetHighScoreType());
			// The lookup writes its result only after yielding on the refresh, so setting Pending
			// after starting it does not overwrite that result.
			lastHighScoreType = HighScoreType.Pending;
			StartCoroutine(AnimateFull());
		}else
		{
			SnapToFinal();
		}
	}

	private IEnumerator GetHighScoreType()
	{ 
		yield return StartCoroutine (Settings<LeaderboardSettings>.Instance.RefreshSteamScores());
		lastHighScoreType = Settings<LeaderboardSettings>.Instance.GetHighScoreType(_finalScore);
	}
	
	private IEnumerator DisplayHighScoreTagWhenLoaded()
	{ 
		// Polls once per frame; if the value never leaves Pending, the tag is never shown.
		while (lastHighScoreType == HighScoreType.Pending){ yield return true; }
		highScoreInfoTag.UpdateWithHighScore(lastHighScoreType);
	}

	private void OnDestroy()
	{
		if (_sfx != null) { Destroy(_sfx.gameObject); }
		Settings<MenuSettings>.Unsubscribe(this);
		StopAllCoroutines();
	}

	private IEnumerator AnimateFull()
	{
		// Steps run strictly in sequence: counters, a pause, then pharmacy and achievement
		// reveals, and only then submission or the name form.
		yield return StartCoroutine(AnimateHighScore());
		yield return new WaitForSeconds(hitDelay);
		yield return StartCoroutine (AnimateBottomSection());
		
		// On Steam the score is submitted with no name prompt. Elsewhere the name form appears
		// only for a high score; otherwise the score waits for Deconstruct or replay to submit it.
		if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.STEAM)
		{
			SubmitScore();
		}else
		{
			if (lastHighScoreType != HighScoreType.None)
			{
				StartCoroutine(FlipToScoreSubmit());
			}
		}
	}

	private IEnumerator AnimateHighScore()
	{ 
		// The looping sound lasts as long as the final-score count-up; _sfx is kept so OnDestroy
		// can remove it if the modal goes away mid-count.
		_sfx = Settings<SfxSettings>.Instance.CreateSound("LevelStat");
		_sfx.loop = true;
		_sfx.PlaySound();
		highScoreInfoTag.Hide();
		
		CountUpText[] texts = new CountUpText[4] { finalScoreMesh, maxComboMesh, levelMesh, mgEarnedMesh };
		foreach (CountUpText text in texts)
		{
			text.SetText(0);
		}
		
		// These three counters run on their own, while this coroutine waits only on the final
		// score.
		maxComboMesh.Play();
		levelMesh.Play();
		mgEarnedMesh.Play();
		
		yield return StartCoroutine (finalScoreMesh.CountUp());
		
		Destroy(_sfx.gameObject);
		
		if (lastHighScoreType != HighScoreType.None)
		{
			yield return new WaitForSeconds(hitDelay);
			
			StartCoroutine(DisplayHighScoreTagWhenLoaded());
		}
		
		yield return true;
	}

	private IEnumerator AnimateBottomSection()
	{
		// Pro runs show a different bottom section, so the pharmacy and achievement reveals are
		// skipped.
		if (_profile.GetLastChallengeModePlayed() == LevelType.Pro)
		{
			yield break;
		}
		
		if (pharmacyInfoTag.NumNewProducts() > 0)
		{
			UpdatePharmacyButton();
			yield return new WaitForSeconds(hitDelay);
		}
		
		if(achievementInfoTag.NumNewAchievements() > 0)
		{
			achievementInfoTag.UpdateWithNewAchievements();
			yield return new WaitForSeconds(hitDelay);
		}
	}

	private IEnumerator FlipToScoreSubmit()
	{
		Settings<SfxSettings>.Instance.PlaySound("ModalNewHighScore");
		
		submitScoreSection.SetActive(true);
		
		// The name field is prefilled with the last submitted name, if one exists.
		if (PlayerPrefs.HasKey("LastSumbmittedPlayerName"))
		{
			submitName.SetFieldText(PlayerPrefs.GetString("LastSumbmittedPlayerName"));
		}
		
		scoreSection.SetActive(false);
		
		yield return false;
	}

	private void SnapToFinal()
	{
		// Goes straight to the score view with final numbers and all tags, with no delays, sound
		// or submission.
		submitScoreSection.gameObject.SetActive(false);
		scoreSection.gameObject.SetActive(true);
		
		CountUpText[] texts = new CountUpText[4] { finalScoreMesh, maxComboMesh, levelMesh, mgEarnedMesh };
		foreach (CountUpText text in texts)
		{
			text.SnapToFinal();
		}
		
		StartCoroutine(DisplayHighScoreTagWhenLoaded());
		UpdatePharmacyButton();
		achievementInfoTag.UpdateWithNewAchievements();
	}

	private void UpdatePharmacyButton()
	{
		// Flashing starts only when the tag reports new products; the tag's white flasher is then
		// disabled and its colour changer removed.
		if (pharmacyInfoTag.UpdateWithNewProducts())
		{
			pharmacyFlasher.StartFlashing();
			pharmacyTagFlasher.StartFlashing();
			
			pharmacyInfoTag.whiteFlasher.renderer.enabled = false;
			Destroy(pharmacyInfoTag.GetComponent<QuadColorChanger>());
		}
	}

	private void UpdateScoreDisplay()
	{
		finalScoreMesh.SetTargetValue(_finalScore);
		maxComboMesh.SetTargetValue((ulong)_maxCombo);
		levelMesh.SetTargetValue((ulong)_level);
		mgEarnedMesh.SetTargetValue((ulong)_mgEarned);
	}

	private void SubmitScore()
	{
		Debug.Log ("Submitting score.");
		// '|' characters are stripped from the displayed name, so "ANN|" submits as "ANN".
		string playerName = submitNameTextMesh.text.Replace("|", string.Empty);
		// An empty name falls back to the last submitted name, or PLAYER if none exists; a typed
		// name is remembered for the next form.
		if (playerName == null || playerName == string.Empty)
		{
			if (!PlayerPrefs.HasKey("LastSumbmittedPlayerName"))
				{ playerName = "PLAYER"; }
			else
				{ playerName = PlayerPrefs.GetString("LastSumbmittedPlayerName"); }
		}else
		{
			PlayerPrefs.SetString("LastSumbmittedPlayerName", playerName);
		}
		
		// Steam takes score and combo in one call. LOCAL writes both to the local boards and
		// passes the name to the score manager. Any other platform reports nothing here but is
		// still marked submitted below.
		if (_leaderboardSettings.currentPlatform == LEADERBOARD_PLATFORM.STEAM)
		{
			_leaderboardSettings.ReportSteamScore((int)_finalScore, _maxCombo);
		}else if (_leaderboardSettings.currentPlatform == LEADERBOARD_PLATFORM.LOCAL)
		{
			string boardId = _leaderboardSettings.GetBoardId(SCOREBOARD_TYPE.LOCAL);
			string comboBoardId = _leaderboardSettings.GetBoardId(SCOREBOARD_TYPE.LOCAL_COMBO);
			LocalScore score = new LocalScore((long)_finalScore, boardId, playerName, string.Format("{0:n0}", _finalScore), submitTime);
			LocalScore combo = new LocalScore(_maxCombo, comboBoardId, playerName, string.Format("{0:n0}", _maxCombo), submitTime);
			score.ReportScore(null);
			combo.ReportScore(null);
			Settings<GlobalReferenceSettings>.Instance.game.scoreManager.ReportScoreAs(playerName);
		}
		
		submitScoreSection.gameObject.SetActive(false);
		scoreSection.gameObject.SetActive(true);
		// Setting 1 is what stops Deconstruct and replay from submitting the same score again.
		PlayerPrefs.SetInt("ScoreLogged", 1);
		if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.LOCAL)
		{
			Settings<SfxSettings>.Instance.PlaySound("ModalHighScoreSubmit");
		}
	}

	/// <summary>
	/// Exactly one of the two exit buttons is active, chosen by whether the last challenge mode was
	/// Pro.
	/// </summary>
	private void ActivateExitButton()
	{
		bool proChallenge = _profile.GetLastChallengeModePlayed() == LevelType.Pro;
		normalExitButton.SetActive(!proChallenge);
		proChallengeExitButton.SetActive(proChallenge);
	}

	private void ActivateBottomSection()
	{
		bool proChallenge = _profile.GetLastChallengeModePlayed() == LevelType.Pro;
		normalBottomSection.SetActive(!proChallenge);
		proChallengeBottomSection.SetActive(proChallenge);
	}

	//* UTILITIES * //
	
	private PlayerProfile _profile { get { return ProfileManager.GetCurrentProfile(); } }
	/// <summary>
	/// These re-read the current profile and settings singletons on every access, so _scoreData
	/// follows whatever the profile holds as most recent at that moment.
	/// </summary>
	private ScoreData _scoreData { get { return _profile.GetMostRecentScoreData(); } }
	private GlobalHudSettings _hudSettings { get{ return Settings<GlobalHudSettings>.Instance; } }
	private LeaderboardSettings _leaderboardSettings { get{ return Settings<LeaderboardSettings>.Instance; } }

}
