/*
 * Holds and routes the game's leaderboards for the current platform and game mode. GetBoardId
 * builds each board id from the platform, the mode set with SetCurrentLeaderboardMode and the
 * board type, so the mode must be set before LoadLeaderboards creates the boards. Local score and
 * combo boards, or Steam global and friend boards loaded by a coroutine, sit beside two
 * recent-results boards that are always local files. ReportScore and ReportSteamScore send results
 * to the matching board, and GetHighScoreType compares a score against the loaded boards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class LeaderboardSettings : Settings<LeaderboardSettings> 
{
    public LEADERBOARD_PLATFORM currentPlatform;
    public ModeLeaderboardInfo[] modeLeaderboardInfos;

    /// <summary>
    /// Each board field stays null until LoadLeaderboards or the Steam coroutine sets it; the
    /// read-only properties below expose them.
    /// </summary>
    private ILeaderboard _scoreLeaderboard;
    private ILeaderboard _comboLeaderboard;
    private ILeaderboard _scoreTimeLeaderboard;
    private ILeaderboard _comboTimeLeaderboard;
    private ILeaderboard _scoreFriendLeaderboard;
    private ILeaderboard _comboFriendLeaderboard;
    private LevelType _currentLeaderboardMode;

    /// <summary>
    /// Index 19 is the 20th entry, the last of the numToDisplay entries that scores are compared
    /// against.
    /// </summary>
    private int highScorePosition = 19; 
    private int numToDisplay = 20; 

    private string _boardToLoad = "SteamHighScore";
    private string _friendBoardToLoad = "SteamFriendHighScore";

    public ILeaderboard scoreLeaderboard 
    {
        get { return _scoreLeaderboard; }
    }

    public ILeaderboard comboLeaderboard
    {
        get { return _comboLeaderboard; }
    }

    public ILeaderboard scoreTimeLeaderboard 
    {
        get { return _scoreTimeLeaderboard; }
    }

    public ILeaderboard comboTimeLeaderboard
    {
        get { return _comboTimeLeaderboard; }
    }

    public ILeaderboard scoreFriendLeaderboard 
    {
        get { return _scoreFriendLeaderboard; }
    }

    public ILeaderboard comboFriendLeaderboard
    {
        get { return _comboFriendLeaderboard; }
    }


    /// <summary>
    /// Loads all the leaderboards on a given platform.
    /// </summary>
    public void LoadLeaderboards()
    {
        // Local boards load synchronously from their files here. On Steam the global and friend
        // boards arrive later from the coroutine.
        if(currentPlatform == LEADERBOARD_PLATFORM.LOCAL) 
        {
            string scoreLeaderboardId = GetBoardId(LEADERBOARD_PLATFORM.LOCAL,SCOREBOARD_TYPE.LOCAL);
            string comboLeaderboardId = GetBoardId(LEADERBOARD_PLATFORM.LOCAL,SCOREBOARD_TYPE.LOCAL_COMBO);
             
            _scoreLeaderboard = new LocalLeaderboard(scoreLeaderboardId, 1000, "score");
			_scoreLeaderboard.LoadScores(null);

            _comboLeaderboard = new LocalLeaderboard(comboLeaderboardId,1000,"combo");
			_comboLeaderboard.LoadScores(null);
        }
        else if (currentPlatform == LEADERBOARD_PLATFORM.STEAM)
        {
            StartCoroutine(LoadSteamHighScores());

            // No Steam combo board is created, so both combo fields are null on this platform.
            _comboLeaderboard = null;
            _comboFriendLeaderboard = null;

        }
        else if (currentPlatform == LEADERBOARD_PLATFORM.GAMECENTER)
        {

        }

        // The recent boards take the current platform into their ids, so on Steam they carry a
        // Steam prefix but are still local files.
        string scoreTimeLeaderboardId = GetBoardId(SCOREBOARD_TYPE.RECENT);
        string comboTimeLeaderboardId = GetBoardId(SCOREBOARD_TYPE.RECENT_COMBO);

        _scoreTimeLeaderboard = new LocalTimeBasedLeaderboard(scoreTimeLeaderboardId, 1000, "score_time");
        _scoreTimeLeaderboard.LoadScores(null);

        _comboTimeLeaderboard = new LocalTimeBasedLeaderboard(comboTimeLeaderboardId,1000,"combo_time");
        _comboTimeLeaderboard.LoadScores(null);
    }
    
    public void ClearScoreboards()
    {
        // The boards are loaded only when a game or a scoreboard asks for them; before that they
        // are loaded here so their files can be cleared.
        if (scoreLeaderboard == null)
            LoadLeaderboards();

        LocalLeaderboard[] scoreboardsToClear = new LocalLeaderboard[] {
            (LocalLeaderboard)scoreLeaderboard,
            (LocalLeaderboard)scoreTimeLeaderboard,
            (LocalLeaderboard)comboLeaderboard,
            (LocalLeaderboard)comboTimeLeaderboard
        };

        // Each board is reset to its defaults and written back to its file.
        foreach( var board in scoreboardsToClear )
            board.ClearScores();
    }
    
    IEnumerator LoadSteamHighScores()
    {
        string scoreLeaderboardId = GetBoardId(LEADERBOARD_PLATFORM.STEAM,SCOREBOARD_TYPE.STEAM_GLOBAL);
        string friendScoreLeaderboardId = GetBoardId(LEADERBOARD_PLATFORM.STEAM,SCOREBOARD_TYPE.STEAM_FRIENDS);
        
        _scoreLeaderboard = new SteamLeaderboard(scoreLeaderboardId, 1000, "score");
		_scoreLeaderboard.LoadScores(null);
        
        // The friend board is only created after the global board finishes loading; each yield
        // waits one frame.
        while (_scoreLeaderboard.loading)
		{ 
			yield return false;
        }

        _scoreFriendLeaderboard = new SteamLeaderboard(friendScoreLeaderboardId, 1000, "score");
        _scoreFriendLeaderboard.userScope = UserScope.FriendsOnly;
		_scoreFriendLeaderboard.LoadScores(null);
    }

    /// <summary>
    /// Sends a game result to leaderboards.
    /// </summary>
    /// <param name="newScore">New result.</param>
    public void ReportScore(IScore newScore) 
    {
        string leaderboardName = newScore.leaderboardID;

        // The id stored in the score picks the board. Ids are rebuilt from the current mode, so a
        // score whose id came from another mode matches no branch and nothing is submitted.
        if( leaderboardName == GetBoardId(LEADERBOARD_PLATFORM.LOCAL,SCOREBOARD_TYPE.LOCAL) )
        {
            (scoreLeaderboard as LocalLeaderboard).SubmitScore(newScore);
        }
        else if( leaderboardName == GetBoardId(LEADERBOARD_PLATFORM.LOCAL,SCOREBOARD_TYPE.LOCAL_COMBO) )
        {
            (comboLeaderboard as LocalLeaderboard).SubmitScore(newScore);
        }
        else if( leaderboardName == GetBoardId(LEADERBOARD_PLATFORM.GAMECENTER,SCOREBOARD_TYPE.GC_GLOBAL) )
        {
        }
        else if( leaderboardName == GetBoardId(LEADERBOARD_PLATFORM.GAMECENTER,SCOREBOARD_TYPE.GC_GLOBAL_COMBO) )
        {
        }
        else if( leaderboardName == GetBoardId(SCOREBOARD_TYPE.RECENT) )
        {
            (scoreTimeLeaderboard as LocalTimeBasedLeaderboard).SubmitScore(newScore);
        }       
        else if( leaderboardName == GetBoardId(SCOREBOARD_TYPE.RECENT_COMBO) )
        {
            (comboTimeLeaderboard as LocalTimeBasedLeaderboard).SubmitScore(newScore);
        }

    }

    public void ReportSteamScore(int score, int combo)
    {
        if( currentPlatform == LEADERBOARD_PLATFORM.STEAM && Steamworks.SteamInterface != null )
        {
            // A score is submitted only when the loaded global board's id still matches the
            // current mode, e.g. SteamFloodHighScore while the mode is Flood.
            if(CheckIfCorrectBoardLoaded(scoreLeaderboard.id, LEADERBOARD_PLATFORM.STEAM, SCOREBOARD_TYPE.STEAM_GLOBAL))
                (scoreLeaderboard as SteamLeaderboard).SubmitScore(score,combo);
            else
                Debug.Log("Error. Leaderboard doesn't match current mode. No score submission.");
        }
    }

    /// <summary>
    /// Checks to see if the new score is the highest score, friend score, or personal best to this point.
    /// </summary>
    /// <returns>The kind of high score reached, or <c>None</c>.</returns>
    /// <param name="score">Score.</param>
    public HighScoreType GetHighScoreType(ulong score)
    {
        HighScoreType result = HighScoreType.None;

        switch( currentPlatform )
        {
        case LEADERBOARD_PLATFORM.LOCAL:
            // While the board holds fewer than 20 entries, any score is High. Otherwise it must
            // beat the 20th entry; e.g. against the seeded board, 3,000,000 beats 2,588,030.
            if( scoreLeaderboard.scores.Length <= highScorePosition || score > (ulong)scoreLeaderboard.scores[highScorePosition].value )
            {
                result = HighScoreType.High;
            }

            break;
        case LEADERBOARD_PLATFORM.STEAM:
            if(Steamworks.SteamInterface == null)
                break;
            // The checks run from the global board to the friend board to the personal best, and
            // the first match wins; without a Steam interface the result stays None.
            if(IsHighScore(score))
                result = HighScoreType.High;
            else if(IsFriendScore(score))
                result = HighScoreType.Friends;
            else if(IsPersonalBest(score))
                result = HighScoreType.PersonalBest;

            break;
        }

        return result;
    }

    private bool IsHighScore(ulong score)
    {
        // The unsigned score is cast to long to compare with IScore.value.
        return IsRankUp((long)score, _scoreLeaderboard);
    }

    private bool IsFriendScore(ulong score)
    {   
        return IsRankUp((long)score, _scoreFriendLeaderboard);
    }

    private bool IsPersonalBest(ulong score)
    {
        if( this._scoreLeaderboard.localUserScore == null )
            return false;       // Gotta be on a board first to get a Personal Best.

        return (long)score > this._scoreLeaderboard.localUserScore.value;       // If it's greater than my current PB, then the rank will be higher than the current one.
    }


    private bool IsRankUp(long score, ILeaderboard board)
    {
        // Only the top numToDisplay entries are compared, and an empty board means any score
        // ranks.
        int numScores = Mathf.Clamp(board.scores.Length,0,numToDisplay);
        
        if( numScores == 0 )
            return true;

        for( int i = 0; i < numScores; i++ )
        {
            IScore steamScore = board.scores[i];

            // Entries are read as sorted highest first; a score above the top entry, e.g. 500
            // against 400, returns true at index 0.
            if( steamScore.value < score )
            {
                // A lower score exists in the leaderboard, so this score is higher.
                if( i == 0 )
                    return true;

                IScore higherScore = board.scores[i-1];

                if( score > higherScore.value )
                {
                    return true;
                }
                else
                    return false;
            }
        }

        return false;
    }

    public string GetBoardId(SCOREBOARD_TYPE scoreboardType)
    {
        return GetBoardId(currentPlatform, scoreboardType);
    }

    private string GetBoardId(LEADERBOARD_PLATFORM platform,SCOREBOARD_TYPE scoreboardType)
    {
        string id = string.Empty;
        // Example: the Steam platform, Flood mode and STEAM_GLOBAL give SteamFloodHighScore.
        // Normal mode adds nothing, so the local Normal boards are plain score and combo.
        LevelType levelType = _currentLeaderboardMode;

        switch(platform)
        {
        case LEADERBOARD_PLATFORM.LOCAL:
            break;
        case LEADERBOARD_PLATFORM.STEAM:
            id+="Steam";
            break;
        case LEADERBOARD_PLATFORM.GAMECENTER:
            id+="GameCenter";
            break;
        }

        // Only these five modes add their enum name to the id.
        switch(levelType)
        {
        case LevelType.Flood:
        case LevelType.Acceleration:
        case LevelType.Minefield:
        case LevelType.Reaction:
        case LevelType.Pro:
            id+=levelType.ToString();
            break;
        }

        switch(scoreboardType)
        {
        case SCOREBOARD_TYPE.LOCAL:
            id+="score";
            break;
        case SCOREBOARD_TYPE.LOCAL_COMBO:
            id+="combo";
            break;
        case SCOREBOARD_TYPE.RECENT:
            id+="score_time";
            break;
        case SCOREBOARD_TYPE.RECENT_COMBO:
            id+="combo_time";
            break;
        case SCOREBOARD_TYPE.STEAM_GLOBAL:
        case SCOREBOARD_TYPE.GC_GLOBAL:
            id += "HighScore";
            break;
        case SCOREBOARD_TYPE.STEAM_FRIENDS:
        case SCOREBOARD_TYPE.GC_FRIENDS:
            id += "FriendHighScore";
            break;
        }

        return id;

    }

    private bool CheckIfCorrectBoardLoaded(string currentLeaderboardName, LEADERBOARD_PLATFORM platformToCheck, SCOREBOARD_TYPE scoreboardTypeToCheck)
    {
        string boardToCheck = GetBoardId(platformToCheck,scoreboardTypeToCheck);

        return ( currentLeaderboardName == boardToCheck );
    }


    #region Steam
    /// <summary>
    /// Reloads the global board and then the friend board, waiting for each to finish before
    /// starting the next. The final yield returns true whether or not the platform is Steam.
    /// </summary>
    public IEnumerator RefreshSteamScores()
    {
        if( Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.STEAM )
        {   
            scoreLeaderboard.LoadScores(null);

            while(scoreLeaderboard.loading)
                yield return false;

            scoreFriendLeaderboard.LoadScores(null);

            while(scoreFriendLeaderboard.loading)
                yield return false;
        }

        yield return true;
    }

    public void UpdateFriendsScoreboards()
    {
        _scoreFriendLeaderboard.LoadScores(null);
    }
    #endregion

    public void SetCurrentLeaderboardMode(LevelType levelType)
    {
        _currentLeaderboardMode = levelType;
    }

    public string GetCurrentLeaderboardModeString()
    {
        string result = string.Empty;

        if( _currentLeaderboardMode == LevelType.Normal )
            result = "Normal";
        else
            result = _currentLeaderboardMode.ToString();

        return result;
    }

    public void SetBoardsToLoad(LevelType levelType)
    {
        // The mode is set first because LoadLeaderboards builds every id from it.
        SetCurrentLeaderboardMode(levelType);
        LoadLeaderboards();
    }

    public bool CheckIfNormalModeLeaderboard(ILeaderboard board)
    {
        // Normal mode adds no mode name to Steam ids, so these two fixed names identify its global
        // and friend boards.
        if( currentPlatform == LEADERBOARD_PLATFORM.STEAM )
        {
            if(board.id == "SteamFriendHighScore" || board.id == "SteamHighScore")
                return true;
        }

        return false;
    }

    public void DebugCurrentLeaderboard()
    {
        Debug.Log(scoreLeaderboard.id);
    }
}

/// <summary>
/// Ties a LevelType to a board name and a MenuActionPair; System.Serializable lets Unity show and
/// save it in the modeLeaderboardInfos array.
/// </summary>
[System.Serializable]
public class ModeLeaderboardInfo
{
	public string boardName;
	public MenuActionPair scoreboardSelectPair;
	public LevelType levelType;
}
