/*
 * Collects one game's stats into a ScoreData through Report and Log calls during play; at game end
 * it fills the derived fields, adds totals to the current profile and sends each mapped stat to
 * the Social leaderboards. The expected order is ResetStats and StartScoreTracking, then reports
 * during play, then LogScoreData or LogChallengeScoreData. Report callbacks are counted so the
 * boards reload once all have answered, and board loads are counted so LeaderboardReady fires only
 * after the last one. ReportScoreAs separately posts the last logged game to a web server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Net;
using UnityEngine.SocialPlatforms;

public class ScoreManager : MonoBehaviour
{
	/// <summary>
	/// The game in progress; every Report call changes this object and ResetStats replaces it.
	/// </summary>
	ScoreData					_currentScoreData = new ScoreData();
	/// <summary>
	/// Callbacks received versus reports sent in one PushScores round; ScoreReport reloads the
	/// boards when the two meet.
	/// </summary>
	int 						_scoresReported;
	int							_scoresToReport;
	int							_currentScore;
	ScoreData					_lastGameScoreData;
	/// <summary>
	/// Each stat's Name serves as the board id in LoadLeaderboards and as the lookup key into
	/// statsToLeaderboards in PushScores.
	/// </summary>
	public TrackedStat[]		statsTracked;
	/// <summary>
	/// Address of the scores server that ReportScoreAs posts to.
	/// </summary>
	public string				scoresUrl = "http://scores.example/intake/";
	/// <summary>
	/// Time.timeSinceLevelLoad when tracking started; totalGameTime is measured from it.
	/// </summary>
	float 						startTime;

	/// <summary>
	/// Maps a stat Name to the board suffix that PushScores prefixes with the play mode, e.g.
	/// LongestCombo in mode 2 goes to College_HighCombo; stats missing here are not sent to Social.
	/// </summary>
	static Dictionary<string, string> statsToLeaderboards = new Dictionary<string, string>() 
	{
		#region high pri
		{"HighScore", "HighScore"}, 
		{"LongestCombo", "HighCombo"}
		#endregion
	};

	public delegate void LeaderboardLoadedHandler(ILeaderboard l);
	public delegate void ScoresLoadedHandler(string id, IScore[] scores);
	public delegate void UserLoggedInHandler();

    // Events and handling events
    public event UserLoggedInHandler        UserLogin;
    public event ScoresLoadedHandler        ScoresReady;
    public event LeaderboardLoadedHandler   LeaderboardReady;


	#region MONOBEHAVIOUR
	// Use this for initialization
	void Start () 
	{
		// With more than one ScoreManager found, this one's GameObject is destroyed and the rest
		// of the setup is skipped.
		if(FindObjectsOfType(typeof(ScoreManager)).Length > 1)
		{
			Destroy(this.gameObject);
			return;
		}
		// Sharing the reset object makes GetScoreData return zeroed data, not null, before any
		// game is logged.
		_lastGameScoreData = _currentScoreData;
		_currentScoreData.Reset();
		// LoadLeaderboards and the board lookups below use this map, so Start must have run first.
		_leaderBoards = new Dictionary<string, ILeaderboard>();	
	}
	#endregion

	#region GameCenter STUFF

	void UserLoggedIn()
	{
		if (UserLogin != null)
			UserLogin();

		LoadLeaderboards();
	}
	
	Dictionary<string, ILeaderboard> _leaderBoards;
	int _leaderboardsLoaded;

	/// <summary>
	/// Rebuilds the board map and starts two asynchronous loads per stat: Social.LoadScores answers
	/// through ScoresLoaded, and the board's own load answers through LeaderboardLoaded, which
	/// counts completions against statsTracked.Length. Two stats with the same Name make Add throw
	/// ArgumentException.
	/// </summary>
	public void LoadLeaderboards()
	{
		_leaderBoards.Clear();
		_leaderboardsLoaded = 0;
		
		foreach (var stat in statsTracked) 
		{
			ILeaderboard board = Social.CreateLeaderboard();
			board.id = stat.Name();
			board.userScope = UserScope.Global;
			board.timeScope = TimeScope.AllTime;
			
			_leaderBoards.Add(stat.Name(), board);

			Social.LoadScores(board.id, ScoresLoaded);
			board.LoadScores(LeaderboardLoaded);
		}	
	}
	
	public void ScoresLoaded(IScore[] scores) 
	{	
		// The callback carries no board id, so it is read from the first score; an empty result
		// raises no event.
		string leaderboardId = "UNKNOWN";
			
		if (scores.Length > 0)
			leaderboardId = scores[0].leaderboardID;
		
		if(scores.Length > 0 && ScoresReady != null)
			ScoresReady(leaderboardId, scores);
	}
	
	public void LeaderboardLoaded(bool success)
	{
		Debug.Log("LEADERBOARD LOADED "+success + " NUM " + _leaderBoards.Count + " / " + statsTracked.Length);
		if(_leaderBoards == null)
			_leaderBoards = new Dictionary<string, ILeaderboard>();
		
		// Completions count whether or not they succeeded; with two stats, the second callback
		// sends LeaderboardReady once for each board.
		if (++_leaderboardsLoaded >= statsTracked.Length)
		{
			foreach(var leaderboardId in _leaderBoards.Keys)
			{
				Debug.Log("HANDLING LEADERBOARD" + leaderboardId);
				Debug.Log("SENDING LEADERBOARDREADY");
				if(LeaderboardReady != null)
					LeaderboardReady(_leaderBoards[leaderboardId]);
				Debug.Log("DONE HANDLING LEADERBOARD" + leaderboardId);
			}
		}
	}

	public bool LeaderboardAvailable(string leaderboardId)
	{
		return _leaderBoards.ContainsKey(leaderboardId);
	}

	/// <summary>
	/// An unknown id throws KeyNotFoundException; check LeaderboardAvailable first.
	/// </summary>
	public ILeaderboard GetLeaderboard(string leaderboardId)
	{
		return _leaderBoards[leaderboardId];
	}
	
	public int GetLeaderboardPosition(string leaderboardId)
	{
		// A board the player has no score on yet, or that is still loading, has no rank (0).
		IScore localUserScore = _leaderBoards[leaderboardId].localUserScore;
		return localUserScore == null ? 0 : localUserScore.rank;
	}

	#endregion
	
	#region GamePlay Tracking
	public void StartScoreTracking()
	{
		// Unity restarts timeSinceLevelLoad whenever a level loads, so calling this after the
		// game's level has loaded keeps totalGameTime right.
		startTime = Time.timeSinceLevelLoad;
	}

	public void ResetStats()
	{
		ResetStats(1, 0);
	}

	public void ResetStats(int levelReached, int startScore)
	{
		_currentScoreData = new ScoreData(levelReached, startScore);
	}

	public void ReportEnemySpawn()
	{
		_currentScoreData.numEnemiesSpawned++;
	}
	
	/// <summary>
	/// Counts nothing; numEnemiesHit is raised by the two color-specific reports instead.
	/// </summary>
	public void ReportEnemyHit()
	{
	}
	
	public void ReportSameColorEnemyHit(int colorId)
	{
		_currentScoreData.numEnemiesHit++;
		_currentScoreData.numSameColorEnemiesHit++;
	}

	public void ReportPointGainDelayed(int points, float time)
	{
		// The coroutine stops if this GameObject is deactivated or destroyed, and the points land
		// on whatever ScoreData is current when the delay ends, so a ResetStats during the wait
		// credits the new game.
		StartCoroutine(WaitThenReportPoints(points, time));
	}

	IEnumerator WaitThenReportPoints(int points, float time)
	{
		yield return new WaitForSeconds(time);
		ReportPointGain(points);
	}
	
	public void ReportPointGain(int points)
	{
		// The cast is unchecked, so negative points wrap and the addition subtracts: -5 on a score
		// of 100 gives 95.
		_currentScoreData.currentScore += (ulong)points;
	}
	
	public void ReportDifferentColorEnemyHit()
	{
		_currentScoreData.numEnemiesHit++;
		_currentScoreData.numDifferentColorEnemiesHit++;
	}
	
	public void ReportColorSwitch()
	{
		_currentScoreData.numColorSwitches++;
	}
	
	public void ReportKillZoneCollision()
	{
		_currentScoreData.numKillZoneCollisions++;
	}
	
	public void ReportShieldImpact()
	{
		_currentScoreData.numShieldImpacts++;
	}
	
	public void ReportShieldImpactKill()
	{
		_currentScoreData.numShieldImpactKills++;
	}
	
	public void ReportLevelUp(int newLevel)
	{
		_currentScoreData.levelReached = newLevel;
	}
	
	public void ReportPrimaryInput()
	{
		_currentScoreData.numPrimaryInputs++;
	}
	
	public void ReportTabletKill(int mgEarned)
	{
		_currentScoreData.tabletsKilled++;
		_currentScoreData.mgEarned += mgEarned;
	}
	
	public void ReportPowerupUsed(PowerupType type)
	{
		_currentScoreData.powerupsUsed++;
		// The list keeps every use in order while powerupCounts keeps a tally per type; three uses
		// of one type leave its count at 3, and LogScoreData picks the favorite from that tally.
		_currentScoreData.powerupTracker.Add(type);
		int count = 0;
		if(_currentScoreData.powerupCounts.ContainsKey(type))
		{
			count = _currentScoreData.powerupCounts[type];
		}
		else
		{
			_currentScoreData.powerupCounts.Add (type, 0);
		}
		_currentScoreData.powerupCounts[type] = count + 1;
	}
	
	public void ReportMiss()
	{
		_currentScoreData.misses++;
	}
	
	public void ReportCurrentLives(int lives)
	{
		_currentScoreData.numCurrentLives = lives;
	}

	public void ReportPowerupSpawned()
	{
		_currentScoreData.powerupsDropped++;
	}

	public int currentScore{
		get{
			// The unchecked cast keeps the low 32 bits, so scores above int.MaxValue read back
			// wrapped.
			return (int)_currentScoreData.currentScore;
		}
	}
	
	public void LogComboLength(int comboLength)
	{
		// Feeds both structures: the list drives the average and the histogram the highest.
		// Logging 3, 3 and 5 gives list [3,3,5] and histogram {3:2, 5:1}, so the average is 11/3 =
		// 3 and the high combo is 5.
		_currentScoreData.comboTracker.Add(comboLength);
		if(!_currentScoreData.comboLengths.ContainsKey(comboLength))
		{
			_currentScoreData.comboLengths.Add(comboLength, 0);
		}
		_currentScoreData.comboLengths[comboLength] = _currentScoreData.comboLengths[comboLength] + 1;
	}

	public void ReportFlawlessClear()
	{
		_currentScoreData.flawlessClears++;
	}

	public void ReportPerfectClear()
	{
		_currentScoreData.perfectClears++;
	}

	public void ReportRainbowBonus()
	{
		_currentScoreData.rainbowBonuses++;
	}

	public void ReportTabletFrenzyCount(int tablets)
	{
		_currentScoreData.tabletFrenzyCount += tablets;
	}
	#endregion
	
	#region Score Tracking and Logging
	public void LogScoreData()
	{
		//reset the saved value so that the scoreboard doesn't freak out
		PlayerPrefs.SetInt("ScoreLogged", 0);

		// Profile totals are saved first; then the derived fields are filled, the scores pushed,
		// and this object becomes the last-game data.
		ulong calculatedPointValue = _currentScoreData.currentScore;

		// update the current user's profile
		PlayerProfile currentProfile = ProfileManager.GetCurrentProfile();
		currentProfile.AddToBalance(_currentScoreData.mgEarned);
		currentProfile.AddToTotalPillsKilled(_currentScoreData.numSameColorEnemiesHit);
		currentProfile.AddToTotalColorSwitches(_currentScoreData.numColorSwitches);
		currentProfile.AddToTotalPowerupsDropped(_currentScoreData.powerupsDropped);
		currentProfile.SetHighestLevelReached(_currentScoreData.levelReached);
		ProfileManager.SaveProfiles();

		_currentScoreData.finalScore = calculatedPointValue;
		// Whole seconds since StartScoreTracking, truncated; 95.8 s gives 95.
		_currentScoreData.totalGameTime = (int)(Time.timeSinceLevelLoad - startTime);
		_currentScoreData.averageCombo = (int)AverageCombo.CalculateMyPointValue(_currentScoreData);
		_currentScoreData.highCombo = (int)HighCombo.CalculateMyPointValue(_currentScoreData);
		_currentScoreData.livesRemaining = _currentScoreData.numCurrentLives;

		// Strict greater-than keeps the first type met at the top count, so ties go to whichever
		// type the dictionary enumerates first; with no powerups used the favorite stays
		// ExtraLife.
		int winningCount = 0;
		PowerupType winner = PowerupType.ExtraLife;
		foreach(PowerupType type in _currentScoreData.powerupCounts.Keys)
		{
			if(_currentScoreData.powerupCounts[type] > winningCount)
			{
				winningCount = _currentScoreData.powerupCounts[type];
				winner = type;
			}
		}
		_currentScoreData.favoritePowerup = winner;
		PushScores(_currentScoreData);
		// This copies the reference, so until ResetStats replaces _currentScoreData, later Report
		// calls also change what GetScoreData returns.
		_lastGameScoreData = _currentScoreData;
	}

	/// <summary>
	/// Logs the score date for the most recently played chalenge mode.
	/// </summary>
	public void LogChallengeScoreData()
	{
		//reset the saved value so that the scoreboard doesn't freak out
		PlayerPrefs.SetInt("ScoreLogged", 0);
		
		// Same as LogScoreData, except that the highest level is not written to the profile and
		// the game goes to AddChallengeScore instead of PushScores, so nothing reaches Social.
		ulong calculatedPointValue = _currentScoreData.currentScore;
		
		PlayerProfile currentProfile = ProfileManager.GetCurrentProfile();
		currentProfile.AddToBalance(_currentScoreData.mgEarned);
		currentProfile.AddToTotalPillsKilled(_currentScoreData.numSameColorEnemiesHit);
		currentProfile.AddToTotalColorSwitches(_currentScoreData.numColorSwitches);
		currentProfile.AddToTotalPowerupsDropped(_currentScoreData.powerupsDropped);
		ProfileManager.SaveProfiles();
		
		_currentScoreData.finalScore = calculatedPointValue;
		_currentScoreData.totalGameTime = (int)(Time.timeSinceLevelLoad - startTime);
		_currentScoreData.averageCombo = (int)AverageCombo.CalculateMyPointValue(_currentScoreData);
		_currentScoreData.highCombo = (int)HighCombo.CalculateMyPointValue(_currentScoreData);
		_currentScoreData.livesRemaining = _currentScoreData.numCurrentLives;
		
		int winningCount = 0;
		PowerupType winner = PowerupType.ExtraLife;
		foreach(PowerupType type in _currentScoreData.powerupCounts.Keys)
		{
			if(_currentScoreData.powerupCounts[type] > winningCount)
			{
				winningCount = _currentScoreData.powerupCounts[type];
				winner = type;
			}
		}
		_currentScoreData.favoritePowerup = winner;
		currentProfile.AddChallengeScore(_currentScoreData);
		_lastGameScoreData = _currentScoreData;
	}

	public ScoreData GetScoreData()
	{
		return _lastGameScoreData;
	}

	public void PushScores(ScoreData roundScore)
	{
		PlayerProfile currentUser = ProfileManager.GetCurrentProfile();
		currentUser.AddScore(roundScore);

		_scoresReported = 0;
		_scoresToReport = 0;
		foreach(var stat in statsTracked)
		{			
			if(Social.Active != null && Social.localUser.authenticated)
			{
				string leaderboardId = stat.Name();

				if (statsToLeaderboards.ContainsKey(leaderboardId))
				{
					// The mode comes from PlayerPrefs, with 1 when unset; a value outside 1 to 4
					// leaves the id as the bare stat Name, and the report still goes out under it.
					switch(PlayerPrefs.HasKey("LastPlayedMode") ? PlayerPrefs.GetInt("LastPlayedMode") : 1)
					{
						case 1:
							leaderboardId = "Amateur_" + statsToLeaderboards[leaderboardId];
							break;
						case 2:
							leaderboardId = "College_" + statsToLeaderboards[leaderboardId];
							break;
						case 3:
							leaderboardId = "Pro_" + statsToLeaderboards[leaderboardId];
							break;
						case 4:
							leaderboardId = "Multiplayer_" + statsToLeaderboards[leaderboardId];
							break;
					}

					_scoresToReport++;
					Social.ReportScore((long)stat.CalculatePointValue(roundScore), leaderboardId, ScoreReport);
				}
			}
		}
	}

	#region REPORTING
	private void ScoreReport(bool reported)
	{
		// Failed reports count too, so a failure does not stop the reload.
		_scoresReported++;
		
		if(_scoresReported >= _scoresToReport)
		{
			Debug.Log("Done Loading scores");
			LoadLeaderboards();
		}
		if(reported == false)
		{
			Debug.LogError("A SCORE DIDNT GET REPORTED PROPERLY. O NOES");
		}
	}
	
	public void ReportScoreAs(string playerName)
	{
		Hashtable table = new Hashtable();
		table["action"] =  "create";
		table["type_id"] = (PlayerPrefs.HasKey("LastPlayedMode")) ? PlayerPrefs.GetInt("LastPlayedMode") : 1;
		table["name"] = playerName;
		table["score"] = _lastGameScoreData.finalScore;
		table["max_combo"] = _lastGameScoreData.highCombo;
		table["avg_combo"] = _lastGameScoreData.averageCombo;
		table["level"] = _lastGameScoreData.levelReached;
		
		// The best score is kept as a float preference and is replaced only when none is stored
		// yet or the new final score is larger.
		if(!PlayerPrefs.HasKey("HighestScoreEver") || (ulong)PlayerPrefs.GetFloat("HighestScoreEver") < _lastGameScoreData.finalScore)
		{
			PlayerPrefs.SetFloat("HighestScoreEver", (float)_lastGameScoreData.finalScore);
		}
		
		string message = string.Empty;
		foreach(string key in table.Keys)
		{
			message += key + ": " + table[key] + "\n";
		}
		
		try
		{	
			//call a web service and pass in the XML
			XmlRequest request= new XmlRequest(scoresUrl, table);
			XmlDocument doc = request.data;
			//the only child node should be the "score_id"
			foreach(XmlNode node in doc.ChildNodes)
			{
				if(node.Name == "score_id")
				{
					// The id is stored per mode under LocalHighScoreID plus the mode number;
					// GetInt without a default gives 0 when no mode is saved. Text that is not an
					// integer makes int.Parse throw FormatException, which the WebException
					// handler below does not catch.
					PlayerPrefs.SetInt("LocalHighScoreID" + PlayerPrefs.GetInt("LastPlayedMode"), int.Parse(node.InnerText));
					Debug.Log("LOCAL HIGH SCORE ID IS " + PlayerPrefs.GetInt("LocalHighScoreID" + PlayerPrefs.GetInt("LastPlayedMode")));
				}
				foreach(XmlNode childNode in node.ChildNodes)
				{					
					//in the case that we are getting back the id with some kind of XML packaging
					if(childNode.Name == "score_id")
					{
						PlayerPrefs.SetInt("LocalHighScoreID" + PlayerPrefs.GetInt("LastPlayedMode"), int.Parse(childNode.InnerText));
						Debug.Log("LOCAL HIGH SCORE ID IS " + PlayerPrefs.GetInt("LocalHighScoreID" + PlayerPrefs.GetInt("LastPlayedMode")));
					}
					
					if(childNode.Name == "error")
					{
						Debug.LogError("SUBMISSION ERROR: " + childNode.InnerText);
						break;
					}
				}
			}
		}
		catch(WebException e)
		{
			Debug.LogError("COULD NOT CONNECT TO INTERNET " + e.Message);
		}
	}
	#endregion
	#endregion
}
