/*
 * Adapts a Steam leaderboard to ILeaderboard: LoadScores finds the board by its id with Steam and
 * Friend removed, the find callback requests the top 100 entries, and the download callback builds
 * LocalScore objects plus a parallel array of combo values. SubmitScore uploads a keep-best score
 * with its combo, then reloads. Each callback unsubscribes itself, and a static counter stops
 * boards loading at the same time from taking each other's download results.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using ManagedSteam;
using ManagedSteam.SteamTypes;
using ManagedSteam.CallbackStructures;

public class SteamLeaderboard : ILeaderboard
{
	protected string _id;
	protected UserScope _scope;
	protected Range _range;
	protected TimeScope _timeScope;

	protected LocalScore _localUserScore;
	protected uint _maxRange;
	protected string _title;
	protected LocalScore[] _scores;
	protected int[] _comboValues;

	LeaderboardHandle _steamHandle;

	bool _loading;

	// Download results come back in the order they were asked for, through one event shared by
	// every board; _resultsAhead counts the results due to other boards before this one's.
	static int _downloadsPending;
	int _resultsAhead;

	/// <summary>
	/// An id containing Friend, such as SteamFriendHighScore, selects friends scope; the range
	/// argument only sets maxRange, while range stays 0 to 100.
	/// </summary>
	public SteamLeaderboard(string newId, uint range, string newTitle)
	{
		_id = newId;

		//	we need to evaluate the id to see if it contains the "Friend" keyword
		if (newId.Contains("Friend"))
			_scope = UserScope.FriendsOnly;
		else
			_scope = UserScope.Global;

		_range = new Range(0, 100);
		_timeScope = TimeScope.AllTime;
		_maxRange = range;
		_title = newTitle;
		_comboValues = null;
	}

	public string id
	{
		get{ return _id; }
		set{ _id = value; }
	}

	public UserScope userScope
	{
		get{ return _scope; }
		set{ _scope = value; }
	}

	public Range range
	{
		get{ return _range; }
		set{ _range = value; }
	}

	public TimeScope timeScope
	{
		get{ return _timeScope; }
		set{ _timeScope = value; }
	}

	public bool loading
	{
		get{ return _loading; }
	}

	public IScore localUserScore
	{
		get{ return _localUserScore; }
	}

	public uint maxRange
	{
		get{ return _maxRange; }
	}

	public IScore[] scores
	{
		get
		{
			// Reading scores with nothing loaded starts a load and returns null until the download
			// callback fills the array.
			if (_scores == null && !_loading)
			{
				LoadScores(null);
			}

			return _scores;
		}
	}

	public string title
	{
		get{ return _title; }
	}
	
	public int[] combos
	{
		get{ return _comboValues; }
	}

	public void SetUserFilter(string[] userIds)
	{
		//	Steam does not support this.
	}

	void LoadDefaultScores()
	{
	}

	public void LoadScores(System.Action<bool> callback)
	{
		// Without a Steam instance, or with Steam not running, no load starts and loading stays
		// false.
		if (steam == null)
		{
			return;
		}

		if (steam.IsAvailable && steam.IsSteamRunning())
		{
			// _loading is cleared when the download result arrives, or when the find fails.
			_loading = true;
			steam.Stats.LeaderboardFindResult += LeaderboardFound;
			// SteamFriendHighScore and SteamHighScore both look up HighScore.
			steam.Stats.FindLeaderboard(_id.Replace("Steam", string.Empty).Replace("Friend", string.Empty));
		}
	}

	void LeaderboardFound(LeaderboardFindResult result, bool ioFailure)
	{
		steam.Stats.LeaderboardFindResult -= LeaderboardFound;

		if (ioFailure)
		{
			_loading = false;
			return;
		}

		_steamHandle = result.Leaderboard;

		// This is the board's place in the queue: if boards A and then B find theirs, A gets 0 and
		// B gets 1; A handles the first download result while B skips it, and B handles the
		// second.
		_resultsAhead = _downloadsPending++;
		steam.Stats.LeaderboardScoresDownloaded += LeaderboardScoresReceived;

		steam.Stats.DownloadLeaderboardEntries(_steamHandle, (_scope == UserScope.Global)  ? LeaderboardDataRequest.Global : LeaderboardDataRequest.Friends, 0, 100);
	}

	void LeaderboardScoresReceived(LeaderboardScoresDownloaded result, bool ioFailure)
	{
		if (_resultsAhead-- > 0)
		{
			return;
		}

		_downloadsPending--;
		_loading = false;
		steam.Stats.LeaderboardScoresDownloaded -= LeaderboardScoresReceived;

		if (ioFailure)
		{
			return;
		}
		
		List<LocalScore> scoreValues = new List<LocalScore>();
		List<int> comboValueList = new List<int>();

		// A one-int buffer for each entry's first detail value, the combo that SubmitScore
		// uploads; _comboValues[i] belongs to _scores[i].
		int[] comboValue = new int[1];
		for (int i = 0; i < result.EntryCount; i++)
		{
			LeaderboardEntry entry;
			steam.Stats.GetDownloadedLeaderboardEntry(result.Entries, i, out entry, comboValue);
		
			LocalScore newScore = new LocalScore();
			newScore.userID = steam.Friends.GetFriendPersonaName(entry.User);
			newScore.leaderboardID = _id;
			newScore.rank = entry.Rank;
			newScore.value = entry.Score;
			// n0 adds digit grouping with no decimals, such as 1,234,567 under a culture that
			// groups with commas.
			newScore.formattedValue = string.Format("{0:n0}", entry.Score);

			scoreValues.Add(newScore);
			comboValueList.Add(comboValue[0]);

			if (entry.User == Steamworks.SteamInterface.User.GetSteamID())
				_localUserScore = newScore;
		}

		_scores = scoreValues.ToArray();
		_comboValues = comboValueList.ToArray();

		// If the player is not among the entries, an entry with rank 101, just past the 100
		// fetched, and the profile's best final score is built; a match from an earlier load is
		// kept instead.
		if (_localUserScore == null)
		{
			LocalScore newScore = new LocalScore();
			newScore.userID = steam.Friends.GetFriendPersonaName(Steamworks.SteamInterface.User.GetSteamID());
			newScore.leaderboardID = _id;
			newScore.rank = 101;
			newScore.value = (long)ProfileManager.GetCurrentProfile().bestScoreData.finalScore;
			newScore.formattedValue = string.Format("{0:n0}", ProfileManager.GetCurrentProfile().bestScoreData.finalScore);
			
			_localUserScore = newScore;
		}

		// Raised after every download that did not fail.
		Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.NewLeaderboardPos);
	}

	public void SaveScores()
	{
		//	there is no explicit saving needed for this
	}
	
	public virtual void SubmitScore(long myScore, long myCombo)
	{
		// Score and combo are truncated to int, and KeepBest has Steam keep the higher of the
		// stored and new score; the handle comes from an earlier successful find.
		int scoreValue = (int)myScore;
		int[] details = new int[]{(int)myCombo};

		steam.Stats.LeaderboardScoreUploaded += ScoreSubmitted;
		
		steam.Stats.UploadLeaderboardScore(_steamHandle, ManagedSteam.SteamTypes.LeaderboardUploadScoreMethod.KeepBest, scoreValue, details);
	}

	void ScoreSubmitted(LeaderboardScoreUploaded result, bool ioFailure)
	{
		steam.Stats.LeaderboardScoreUploaded -= ScoreSubmitted;

		if (ioFailure)
		{
			return;
		}

		//	scores are now submitted, go ahead and re-download
		steam.Stats.LeaderboardScoresDownloaded += MyLeaderboardScoresReceived;
		LoadScores(null);
	}

	void MyLeaderboardScoresReceived(LeaderboardScoresDownloaded result, bool ioFailure)
	{
		steam.Stats.LeaderboardScoresDownloaded -= MyLeaderboardScoresReceived;
		
		if (ioFailure)
		{
			return;
		}

		if (_scope == UserScope.Global)
			Settings<LeaderboardSettings>.Instance.UpdateFriendsScoreboards();
	}

	/// <summary>
	/// Shorthand for the Steamworks.SteamInterface instance used by every call above.
	/// </summary>
	ManagedSteam.Steam steam { get { return Steamworks.SteamInterface; } }
}
