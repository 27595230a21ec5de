/*
 * Shows the result of a finished challenge and handles score submission. Initialize fills the
 * count-up texts and the mode, progress and rating lines from the profile's most recent challenge
 * score, and logs that score to the recent boards. Construct then either animates the count-up and
 * high-score check or snaps straight to the final values. The PlayerPrefs key "ScoreLogged" links
 * the steps: 0 means nothing is logged yet, -1 means only the recent boards were written, and 1
 * means the score was submitted. Replay and Deconstruct submit whenever the key is not yet 1.
 */
using UnityEngine;
using System.Collections;

public class ChallengeOverModalContent : ModalContent 
{
	public MenuActionPair replayAction;
	public MenuActionPair submitAction;

	public CountUpText finalScoreMesh;
	public CountUpText maxComboMesh;
	public CountUpText levelMesh;
	public CountUpText mgEarnedMesh;
	public TextMesh modeMesh;
	public TextMesh progressMesh;
	public TextMesh ratingMesh;

	public GameObject scoreSection;
	public GameObject submitScoreSection;

	public KeyboardListener submitName;
	public TextMesh submitNameTextMesh;

	/// <summary>
	/// Seconds paused after the final score finishes counting, before the high-score tag appears
	/// and again before the bottom section.
	/// </summary>
	public float hitDelay;

	public InfoTag highScoreInfoTag;

	private ulong _finalScore;
	private int _maxCombo;
	private int _mgEarned;
	private int _level;

	private Sfx _sfx;

	/// <summary>
	/// Stays the default value until the recent boards are written, then is reused as the time of a
	/// later local submission.
	/// </summary>
	System.DateTime submitTime = new System.DateTime();

	private PlayerProfile _profile { get { return ProfileManager.GetCurrentProfile(); } }
	private ScoreData _scoreData { get { return _profile.GetMostRecentChallengeScoreData(); } }
	private IntakeMenuController _intakeMenu { get { return Settings<GlobalReferenceSettings>.Instance.intakeMenu; } }
	private GlobalHudSettings _hudSettings { get { return Settings<GlobalHudSettings>.Instance; } }
	private LeaderboardSettings _leaderboardSettings { get { return Settings<LeaderboardSettings>.Instance; } }

	/// <summary>
	/// Static, so the value is shared by every instance. Pending marks a lookup still running. Any
	/// value other than None makes the full animation show the tag and the submit form.
	/// </summary>
	public static HighScoreType lastHighScoreType = HighScoreType.None;


	void Start ()
	{
		Settings<MenuSettings>.Subscribe(this);
	}

	void Update ()
	{
		// Enter submits only while the name-entry section is visible.
		if (Input.GetKeyDown(KeyCode.Return) && submitScoreSection.activeSelf)
		{
			Debug.Log("Submit score?");
			SubmitScore();
		}
	}

	void OnDestroy ()
	{
		// Removes the looping count-up sound if the object is destroyed before the count finishes.
		if (_sfx != null) Destroy(_sfx.gameObject);

		Settings<MenuSettings>.Unsubscribe(this);
		base.StopAllCoroutines();
	}

	public override void Initialize ()
	{
		highScoreInfoTag.Hide();
		
		PopulateScoreData();
		PopulatePerformanceData();
		
		base.Initialize();
	}

	public override IEnumerator Construct ()
	{
		UpdateDisplay();
		yield return StartCoroutine(base.Construct());
	}

	public override IEnumerator Deconstruct ()
	{
		if (PlayerPrefs.GetInt("ScoreLogged") <= 0) 
		{
			SubmitScore();
		}
		yield return StartCoroutine(base.Deconstruct());
	}

	public void OnMenuActionSelected (MenuActionNode action)
	{
		if (replayAction.actionId == action.id)
		{

			if (PlayerPrefs.GetInt("ScoreLogged") <= 0) SubmitScore();			
			
			RestartGame();
		}
		if (submitAction.actionId == action.id)
		{
			SubmitScore();
		}
	}

	private void RestartGame ()
	{
		_hudSettings.SetMenuMode();

		_intakeMenu.StartChallenge( _profile.GetLastChallengeModePlayed() );
	}

	private void PopulateScoreData ()
	{
		// With no recent challenge data, random values are drawn and the method returns before the
		// texts and boards are touched.
		if (_scoreData == null)
		{
			_finalScore = (ulong)UnityEngine.Random.Range(0, 999999999);
			_maxCombo = _mgEarned = UnityEngine.Random.Range(0, 1000);
			return;
		}
		else
		{
			_finalScore = _scoreData.finalScore;
			_maxCombo = _scoreData.highCombo;
			_mgEarned = _scoreData.mgEarned;
			_level = _scoreData.levelReached;
		}

		finalScoreMesh.SetTargetValue(_finalScore);
		maxComboMesh.SetTargetValue((ulong)_maxCombo);
		levelMesh.SetTargetValue((ulong)_level);
		mgEarnedMesh.SetTargetValue((ulong)_mgEarned);
		
		// Runs only while the key is 0; setting it to -1 stops a reopened screen from logging to
		// the recent boards again. The {0:n0} format adds group separators, for example 1234567
		// becomes 1,234,567 in an English culture.
		if (PlayerPrefs.GetInt("ScoreLogged") == 0)
		{
			submitTime = System.DateTime.Now;
			
			string scoreBoardId = _leaderboardSettings.GetBoardId(SCOREBOARD_TYPE.RECENT);
			string comboBoardId = _leaderboardSettings.GetBoardId(SCOREBOARD_TYPE.RECENT_COMBO);
			
			LocalScore scoreToSubmit = new LocalScore( (long)_finalScore, scoreBoardId, _profile.name, string.Format("{0:n0}", _finalScore), submitTime);
			LocalScore comboToSubmit = new LocalScore( _maxCombo, comboBoardId, _profile.name, string.Format("{0:n0}", _maxCombo), submitTime);
			scoreToSubmit.ReportScore(null);
			comboToSubmit.ReportScore(null);
			
			PlayerPrefs.SetInt("ScoreLogged", -1);			
		}
	}

	private void PopulatePerformanceData ()
	{
		// PopulateScoreData has set _level from _scoreData; with none it keeps its last value (0 at first).
		int levelReached = _level;
		modeMesh.text = _profile.GetLastChallengeModePlayed().ToString() + " mode";
		progressMesh.text = levelReached.ToString() + " out of " + Settings<ProgressionSettings>.Instance.numChallengeLevels + " levels";
		// The rating is looked up with LevelType.Flash, whatever mode was played.
		ratingMesh.text = Settings<ScoreSettings>.Instance.GetRating(levelReached, LevelType.Flash);
	}

	private void UpdateDisplay ()
	{
		UpdateScoreDisplay();

		// A missing referer or the Checkpoint menu gets the full animation; any other referer
		// snaps to the final values.
		if (Settings<MenuSettings>.Instance.referer == null || Settings<MenuSettings>.Instance.referer.name == "Checkpoint")
		{
			// The lookup is started before Pending is set. Its result replaces Pending once the
			// refresh coroutine ends, which releases DisplayHighScoreTagWhenLoaded.
			StartCoroutine(GetHighScoreType());
			
			lastHighScoreType = HighScoreType.Pending;
			StartCoroutine(AnimateFull());

		}else{
			SnapToFinal();
		}
	}

	IEnumerator GetHighScoreType ()
	{
		yield return StartCoroutine(Settings<LeaderboardSettings>.Instance.RefreshSteamScores());
		lastHighScoreType = Settings<LeaderboardSettings>.Instance.GetHighScoreType(_finalScore);
	}

	IEnumerator DisplayHighScoreTagWhenLoaded ()
	{
		// Polls once per frame until the lookup has stored a result.
		while (lastHighScoreType == HighScoreType.Pending)
		{
			yield return true;
		}
		
		highScoreInfoTag.UpdateWithHighScore(lastHighScoreType);
	}

	private IEnumerator AnimateFull ()
	{
		yield return StartCoroutine(AnimateHighScore());
		yield return new WaitForSeconds(hitDelay);
		yield return StartCoroutine(AnimateBottomSection());
		
		if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.STEAM)
		{
			// Steam should always submit a score
			SubmitScore();
		}
		else if (lastHighScoreType != HighScoreType.None)
		{
			StartCoroutine(FlipToScoreSubmit());
		}
	}

	private IEnumerator FlipToScoreSubmit ()
	{
		Settings<SfxSettings>.Instance.PlaySound("ModalNewHighScore");
		
		submitScoreSection.SetActive(true);
		
		// Prefills the name field with the last name used, if one was stored.
		if (PlayerPrefs.HasKey("LastSumbmittedPlayerName"))
		{
			submitName.SetFieldText(PlayerPrefs.GetString("LastSumbmittedPlayerName"));
		}
		
		scoreSection.SetActive(false);
		
		yield return false;
	}

	private IEnumerator AnimateHighScore ()
	{
		_sfx = Settings<SfxSettings>.Instance.CreateSound("LevelStat");
		_sfx.loop = true;
		_sfx.PlaySound();

		CountUpText[] texts = new CountUpText[]{finalScoreMesh, maxComboMesh, levelMesh, mgEarnedMesh};

		foreach (CountUpText text in texts)
			text.SetText(0);

		// The other three counters are started with Play and not awaited. The coroutine waits only
		// for the final score to finish counting, then removes the looping sound.
		maxComboMesh.Play();
		levelMesh.Play();
		mgEarnedMesh.Play();

		yield return StartCoroutine(finalScoreMesh.CountUp());

		Destroy(_sfx.gameObject);

		if (lastHighScoreType != HighScoreType.None)
		{
			yield return new WaitForSeconds(hitDelay);
			StartCoroutine(DisplayHighScoreTagWhenLoaded());
		}

		yield return true;
	}

	private IEnumerator AnimateBottomSection ()
	{
		yield return false;
	}

	private void SnapToFinal ()
	{
		scoreSection.SetActive(true);

		CountUpText[] texts = new CountUpText[]{finalScoreMesh, maxComboMesh, levelMesh, mgEarnedMesh};
		foreach (CountUpText text in texts)
			text.SnapToFinal();

		StartCoroutine(DisplayHighScoreTagWhenLoaded());
	}

	private void UpdateScoreDisplay ()
	{
		finalScoreMesh.SetTargetValue(_finalScore);
		maxComboMesh.SetTargetValue((ulong)_maxCombo);
		levelMesh.SetTargetValue((ulong)_level);
		mgEarnedMesh.SetTargetValue((ulong)_mgEarned);
	}

	private void SubmitScore ()
	{
		Debug.Log("Submitting score.");
		
		// Pipe characters are stripped from the typed name. An empty result falls back to the last
		// stored name, or to PLAYER if none is stored; a non-empty name is stored for next time.
		string playerName = submitNameTextMesh.text.Replace("|", string.Empty);
		if (playerName == null || playerName == string.Empty)
		{
			if (!PlayerPrefs.HasKey("LastSumbmittedPlayerName") )
			{
				playerName = "PLAYER";
			}else{
				playerName = PlayerPrefs.GetString("LastSumbmittedPlayerName");
			}
		}else{
			PlayerPrefs.SetString("LastSumbmittedPlayerName", playerName);
		}
		
		if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.STEAM)
		{
			Settings<LeaderboardSettings>.Instance.ReportSteamScore((int)_finalScore, _maxCombo);
		}else if (_leaderboardSettings.currentPlatform == LEADERBOARD_PLATFORM.LOCAL)
		{
			string scoreBoardId = _leaderboardSettings.GetBoardId(SCOREBOARD_TYPE.LOCAL);
			string comboBoardId = _leaderboardSettings.GetBoardId(SCOREBOARD_TYPE.LOCAL_COMBO);
			
			LocalScore scoreToSubmit = new LocalScore( (long)_finalScore, scoreBoardId, playerName, string.Format("{0:n0}", _finalScore), submitTime);
			LocalScore comboToSubmit = new LocalScore( _maxCombo, comboBoardId, playerName, string.Format("{0:n0}", _maxCombo), submitTime);
			scoreToSubmit.ReportScore(null);
			comboToSubmit.ReportScore(null);
		}
		
		submitScoreSection.SetActive(false);
		scoreSection.SetActive(true);
		
		// Marks the score as submitted, so Deconstruct and replay do not submit it again.
		PlayerPrefs.SetInt("ScoreLogged", 1);
		if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.LOCAL)
		{
			Settings<SfxSettings>.Instance.PlaySound("ModalHighScoreSubmit");
		}
		
	}
}
