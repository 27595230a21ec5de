/*
 * Modal that lists leaderboard scores with one row per position, showing name, score and combo.
 * Construct picks a starting board by platform and starts a chain of coroutines, started by name
 * so Switch can stop them. ConstructScoreboard waits for loading, then PopulateScoreboard requests
 * scores, waits for them and builds rows up to maxScores. Switch moves to the next board in a
 * fixed cycle and repopulates. On recent boards, dates are shown as rough elapsed-time text.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;

public class ScoreboardModalContent : ModalContent
{
	public ScrollableList scoreList;
	public LeaderboardScrollableListItem listItemPrefab;
	public Scrollbar scrollbar;
	public GameObject loadingDisplay;
	public SwitchButton switchButton;
	public GameObject friendsDisplay;
	public TextMesh boardName;
	public float listAddDelay = 0.05f;
	public int maxScores = 100;

	/// <summary>
	/// Which board is shown. It drives board selection, combo matching and the labels from
	/// CurrentScoreboardName and NextScoreboardName.
	/// </summary>
	private SCOREBOARD_TYPE _currentBoard;

	public override void Initialize()
	{
		base.Initialize();
		SetBoardTitle();
	}

	public override IEnumerator Construct()
	{
		yield return StartCoroutine(base.Construct());

		// Local is the default. Steam starts on Steam friends and Game Center on Game Center
		// friends.
		_currentBoard = SCOREBOARD_TYPE.LOCAL;
		if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.STEAM)
		{
			_currentBoard = SCOREBOARD_TYPE.STEAM_FRIENDS;
		}
		if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.GAMECENTER)
		{
			_currentBoard = SCOREBOARD_TYPE.GC_FRIENDS;
		}

		StartCoroutine("ConstructScoreboard");

		scrollbar.currentValue = 0;

		// Updated after _currentBoard is set, since the switch button's text comes from the
		// current board.
		switchButton.UpdateText();
	}

	public override IEnumerator Deconstruct()
	{
		yield return StartCoroutine(base.Deconstruct());
	}

	private IEnumerator ConstructScoreboard()
	{
		loadingDisplay.SetActive(true);
		// Waits frame by frame while the score leaderboard reports loading, then clears the old
		// rows before populating.
		while (Settings<LeaderboardSettings>.Instance.scoreLeaderboard.loading) { yield return false; }
		scoreList.ClearList();

		StartCoroutine("PopulateScoreboard");
	}

	private IEnumerator PopulateScoreboard()
	{
		ILeaderboard scoreBoard = Settings<LeaderboardSettings>.Instance.scoreLeaderboard;
		ILeaderboard comboBoard = Settings<LeaderboardSettings>.Instance.comboLeaderboard;
		// STEAM_GLOBAL and GC_GLOBAL change nothing here, so they keep the local score and combo
		// boards set above.
		switch (_currentBoard) {
		case SCOREBOARD_TYPE.LOCAL:
			scoreBoard = Settings<LeaderboardSettings>.Instance.scoreLeaderboard;
			comboBoard = Settings<LeaderboardSettings>.Instance.comboLeaderboard;
			break;
		case SCOREBOARD_TYPE.STEAM_FRIENDS:
			scoreBoard = Settings<LeaderboardSettings>.Instance.scoreFriendLeaderboard;
			comboBoard = null;
			break;
		case SCOREBOARD_TYPE.STEAM_GLOBAL:
			break;
		case SCOREBOARD_TYPE.RECENT:
			scoreBoard = Settings<LeaderboardSettings>.Instance.scoreTimeLeaderboard;
			comboBoard = Settings<LeaderboardSettings>.Instance.comboTimeLeaderboard;
			break;
		case SCOREBOARD_TYPE.GC_FRIENDS:
			scoreBoard = Settings<LeaderboardSettings>.Instance.scoreFriendLeaderboard;
			comboBoard = Settings<LeaderboardSettings>.Instance.comboFriendLeaderboard;
			break;
		case SCOREBOARD_TYPE.GC_GLOBAL:
			break;
		}
		// Both loads are started before waiting. The combo board is skipped when null, as on Steam
		// friends.
		scoreBoard.LoadScores(null);
		if (comboBoard != null)
		{
			comboBoard.LoadScores(null);
		}

		loadingDisplay.SetActive(true);
		System.DateTime newestDate = System.DateTime.MinValue;
		int newestPosition = -1;
		// Waits until scores exist and loading has ended. Only the score board is awaited, not the
		// combo board.
		while (scoreBoard.scores == null || scoreBoard.loading) { yield return 0; }
		// Stops at whichever is smaller, maxScores or the number of scores returned.
		for (int position = 0; position < maxScores && position < scoreBoard.scores.Length; position++)
		{
			LeaderboardScrollableListItem newItem = Instantiate(listItemPrefab) as LeaderboardScrollableListItem;

			string name = "?";
			string scoreVal = "?";
			string comboVal = "?";
			IScore scoreAtPosition = scoreBoard.scores[position];
			
			// On local and recent boards a combo belongs to a score with the same user ID and
			// date. The newest date seen also marks which row gets the new-score highlight.
			if ((_currentBoard == SCOREBOARD_TYPE.LOCAL || _currentBoard == SCOREBOARD_TYPE.RECENT) && comboBoard != null)
			{
				IScore comboAtPosition = null;
				foreach (IScore comboScore in comboBoard.scores)
				{
					if (comboScore.userID == scoreAtPosition.userID && scoreAtPosition.date == comboScore.date)
					{
						comboAtPosition = comboScore;
						break;
					}
				}
				if (scoreAtPosition.date > newestDate)
				{
					newestDate = scoreAtPosition.date;
					newestPosition = position;
				}
				// "?" stays when no combo entry matches.
				comboVal = comboAtPosition == null ? "?" : comboAtPosition.formattedValue;
			}

			if (_currentBoard == SCOREBOARD_TYPE.STEAM_GLOBAL || _currentBoard == SCOREBOARD_TYPE.STEAM_FRIENDS)
			{
				// Steam boards are cast to SteamLeaderboard and read the combo at the same index
				// as the score.
				comboVal = ((SteamLeaderboard)scoreBoard).combos[position].ToString();
			}

			// Game Center matches combos by user ID alone, taking the first entry found.
			if (_currentBoard == SCOREBOARD_TYPE.GC_FRIENDS || _currentBoard == SCOREBOARD_TYPE.GC_GLOBAL)
			{
				IScore comboAtPosition = null;
				foreach (IScore comboScore in comboBoard.scores)
				{
					if (comboScore.userID == scoreAtPosition.userID)
					{
						comboAtPosition = comboScore;
						break;
					}
				}
				comboVal = comboAtPosition == null ? "?" : comboAtPosition.formattedValue;
			}

			name = scoreAtPosition.userID;
			if (_currentBoard == SCOREBOARD_TYPE.RECENT)
			{
				// Recent rows show how long ago the score was set in place of a name.
				name = FuzzyDate(scoreAtPosition.date);
			}
			scoreVal = scoreAtPosition.formattedValue;

			// The last argument is false only for the recent board. The rank is the position plus
			// one.
			newItem.Initialize(name, scoreVal, comboVal, position + 1, _currentBoard != SCOREBOARD_TYPE.RECENT);
			scoreList.AddListItem(newItem);

			newItem.SetInvisible();
		}
		// Stays -1 for friend and global boards, as newestDate is only set in the local and recent
		// branch.
		if (newestPosition != -1)
		{
			(scoreList.list[newestPosition] as LeaderboardScrollableListItem).SetNewScore();
		}

		// Waits one frame before hiding the loading display.
		yield return false;
		loadingDisplay.SetActive(false);
		// The friends display shows only on the Steam friends board when it holds at most one
		// score and LeaderboardSettings reports it as a normal-mode board.
		friendsDisplay.SetActive(_currentBoard == SCOREBOARD_TYPE.STEAM_FRIENDS && scoreBoard.scores.Length <= 1 && Settings<LeaderboardSettings>.Instance.CheckIfNormalModeLeaderboard(scoreBoard));
	}

	private void SetBoardTitle()
	{
		boardName.text = Settings<LeaderboardSettings>.Instance.GetCurrentLeaderboardModeString();
	}

	/// <summary>
	/// Both coroutines are stopped first so an earlier fill cannot add rows to the cleared list.
	/// The cycle is LOCAL to RECENT. RECENT goes to Steam friends, Game Center friends or LOCAL, by
	/// platform. STEAM_FRIENDS goes to STEAM_GLOBAL, and both global boards and GC_FRIENDS go back
	/// to RECENT. The new board is populated directly, without the loading wait in
	/// ConstructScoreboard.
	/// </summary>
	public void Switch()
	{
		StopCoroutine("ConstructScoreboard");
		StopCoroutine("PopulateScoreboard");
		scoreList.ClearList();

		switch (_currentBoard) {
		case SCOREBOARD_TYPE.LOCAL:
			_currentBoard = SCOREBOARD_TYPE.RECENT;
			break;
		case SCOREBOARD_TYPE.RECENT:
			if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.STEAM)
			{
				_currentBoard = SCOREBOARD_TYPE.STEAM_FRIENDS;
			}
			else if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.GAMECENTER)
			{
				_currentBoard = SCOREBOARD_TYPE.GC_FRIENDS;
			}
			else
			{
				_currentBoard = SCOREBOARD_TYPE.LOCAL;
			}
			break;
		case SCOREBOARD_TYPE.STEAM_FRIENDS:
			_currentBoard = SCOREBOARD_TYPE.STEAM_GLOBAL;
			break;
		case SCOREBOARD_TYPE.STEAM_GLOBAL:
			_currentBoard = SCOREBOARD_TYPE.RECENT;
			break;
		case SCOREBOARD_TYPE.GC_GLOBAL:
			_currentBoard = SCOREBOARD_TYPE.RECENT;
			break;
		case SCOREBOARD_TYPE.GC_FRIENDS:
			_currentBoard = SCOREBOARD_TYPE.RECENT;
			break;
		}

		StartCoroutine("PopulateScoreboard");
	}

	public string FuzzyDate(System.DateTime dt)
	{
		// The absolute value means a future date gets the same wording as a past one.
		System.TimeSpan elapsed = new System.TimeSpan(System.DateTime.UtcNow.Ticks - dt.ToUniversalTime().Ticks);
		double delta = System.Math.Abs(elapsed.TotalSeconds);

		if (delta < 60)
		{
			return elapsed.Seconds == 1 ? "ONE SECOND AGO" : elapsed.Seconds + " SECONDS AGO";
		}
		if (delta < 120)
		{
			return "A MINUTE AGO";
		}
		// For example, 3000 seconds gives "50 MINUTES AGO", and 3000 to 5399 seconds would instead
		// fall below give "AN HOUR AGO" from 2700 seconds on, since 45 minutes is 2700 seconds.
		if (delta < 45 * 60)
		{
			return elapsed.Minutes + " MINUTES AGO";
		}
		if (delta < 90 * 60)
		{
			return "AN HOUR AGO";
		}
		if (delta < 24 * 60 * 60)
		{
			return elapsed.Hours + " HOURS AGO";
		}
		if (delta < 48 * 60 * 60)
		{
			return "YESTERDAY";
		}
		if (delta < 30 * 24 * 60 * 60)
		{
			return elapsed.Days + " DAYS AGO";
		}
		// Months use 30-day blocks below 360 days, so 40 days gives floor(40 / 30) = 1 and "ONE
		// MONTH AGO".
		if (delta < 12 * 30 * 24 * 60 * 60)
		{
			int months = System.Convert.ToInt32(System.Math.Floor(elapsed.Days / 30.0));
			return months <= 1 ? "ONE MONTH AGO" : months + " MONTHS AGO";
		}
		else
		{
			// From 360 days on, years are floor(days / 365), so 362 days gives 0, which still
			// reads "ONE YEAR AGO".
			int years = System.Convert.ToInt32(System.Math.Floor(elapsed.Days / 365.0));
			return years <= 1 ? "ONE YEAR AGO" : years + " YEARS AGO";
		}
	}

	public string CurrentScoreboardName()
	{
		switch (_currentBoard)
		{
		case SCOREBOARD_TYPE.LOCAL:
			return "High Scores";
		case SCOREBOARD_TYPE.RECENT:
			return "Recent";
		case SCOREBOARD_TYPE.STEAM_FRIENDS:
			return "Friends";
		case SCOREBOARD_TYPE.STEAM_GLOBAL:
			return "High Scores";
		case SCOREBOARD_TYPE.GC_FRIENDS:
			return "Friends";
		case SCOREBOARD_TYPE.GC_GLOBAL:
			return "High Scores";
		}
		return "ERROR";
	}

	/// <summary>
	/// Gives the label for the switch button. From RECENT it depends on whether the platform is
	/// Steam or Game Center.
	/// </summary>
	public string NextScoreboardName()
	{
		switch (_currentBoard)
		{
		case SCOREBOARD_TYPE.LOCAL:
			return "Recent Scores";
		case SCOREBOARD_TYPE.RECENT:
			if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.STEAM || Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.GAMECENTER)
			{
				return "Friends Scores";
			}
			else
			{
				return "High Scores";
			}
		case SCOREBOARD_TYPE.STEAM_FRIENDS:
			return "High Scores";
		case SCOREBOARD_TYPE.STEAM_GLOBAL:
			return "Recent Scores";
		case SCOREBOARD_TYPE.GC_FRIENDS:
			return "High Scores";
		case SCOREBOARD_TYPE.GC_GLOBAL:
			return "Recent Scores";
		}
		return "ERROR";
	}
}
