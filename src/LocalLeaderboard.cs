/*
 * Keeps a leaderboard as an XML file named after its id in Application.dataPath, implementing
 * Unity's ILeaderboard. Scores are read the first time scores is accessed, or by LoadScores; when
 * the file is missing or cannot be parsed, a seeded default list stands in. SubmitScore inserts a
 * result in value order, renumbers the ranks below it, saves the whole list and raises an
 * achievement event. ClearScores resets the board to its defaults and saves it. LocalScore is the
 * entry type written to and read from that file.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class LocalLeaderboard : ILeaderboard 
{
    protected string _id;
    protected UserScope _scope;
    protected Range _range;
    protected TimeScope _timeScope;
    protected LocalScore _localUserScore;
    protected uint _maxRange;
    protected string _title;
    /// <summary>
    /// SubmitScore keeps this array in descending value order, with each entry's rank equal to its
    /// index; it is null until first loaded.
    /// </summary>
    protected LocalScore[] _scores;

    public LocalLeaderboard(string newId, uint maxRange, string newTitle)
    {
        this._id = newId;
        this._scope = UserScope.FriendsOnly;
        // The range, scope and time scope are stored for the ILeaderboard interface; the loading
        // code here does not read them.
        this._range = new Range( 0, 100 );
        this._timeScope = TimeScope.AllTime;
        this._maxRange = maxRange;
        this._title = newTitle;
    }

    #region ILeaderboard methods
    public string id 
    {
        get { return _id; }
        set { _id = value; }
    }
    
    public UserScope userScope 
    {
        get { return _scope; }
        set { _scope = value; }
    }
    
    public Range range 
    {
        get { return _range; }
        set { _range = value; }
    }
    
    public TimeScope timeScope
    {
        get { return _timeScope; }
        set { _timeScope = value; }
    }
    
    public bool loading
	{
		// Loading is synchronous, so this is always false and callers' wait loops finish at once.
		get{ return false; }
	}


    public IScore localUserScore 
    {
        get { return _localUserScore; }
    }
    
	public uint maxRange 
    {
        get { return _maxRange; }
    }
    
    public IScore[] scores
    {
        get 
		{ 
			// The first access reads the file or the defaults, and later reads return the cached
			// array.
			if( _scores == null )
			{
				LoadScores(null);
			}

			return _scores; 
		}
    }
    
	public string title 
    {
        get { return _title; }
    }
    
    public void SetUserFilter(string[] userIds)
    {
        
    }
    #endregion

    public void ClearScores()
    {
        // The defaults replace the list and are then written over the file.
        LoadDefaultScores();
        SaveScores();
    }
    
    /// <summary>
    /// Only the "score" and "combo" ids get the 20 seeded entries. Any other id gets an empty
    /// array.
    /// </summary>
    private void LoadDefaultScores()
    {
        List<LocalScore> scoreList = new List<LocalScore>();
        
        if( _id == "score" )
        {
            string[] testNames = new string[] {
                "@bluecomet",
                "@redmaple",
                "@quietstorm",
                "@sunnyhill",
                "@ironowl",
                "@mossyrock",
                "@tidalwave",
                "@neonfern",
                "@coppercat",
                "@silverkite",
                "@amberfield",
                "@frostpine",
                "@lunarmoth",
                "@velvetfox",
                "@stonebrook",
                "@emberlark",
                "@rivermint",
                "@cloudwren",
                "@drizzlebee",
                "@starlingo"
            };

            long[] scoresToSet = new long[] {
                30245850,
                26836050,
                26460870,
                24523970,
                23219750,
                22258100,
                21282760,
                20106610,
                17249310,
                15847470,
                13376240,
                11853240,
                11497610,
                11070120,
                9820100,
                6517460,
                6377860,
                3862850,
                3457970,
                2588030
            };

            // Both arrays hold 20 items, so the modulo leaves i unchanged. Rank is the index, the
            // date is DateTime.MinValue, and 30245850 is formatted as 30,245,850.
            for( int i = 0; i < scoresToSet.Length; i++ )
            {
                LocalScore new_ls = new LocalScore();
                new_ls.rank = i;
                new_ls.userID = testNames[i%testNames.Length];
                new_ls.formattedValue = string.Format ("{0:n0}", scoresToSet[i%scoresToSet.Length]);
                new_ls.date = System.DateTime.MinValue;
                new_ls.value = scoresToSet[i%scoresToSet.Length];
                new_ls.leaderboardID = id;
                
                scoreList.Add(new_ls);
            }
        }
        else if( _id == "combo" )
        {
            string[] testNames = new string[] {
                "@bluecomet",
                "@redmaple",
                "@quietstorm",
                "@sunnyhill",
                "@ironowl",
                "@mossyrock",
                "@tidalwave",
                "@neonfern",
                "@coppercat",
                "@silverkite",
                "@amberfield",
                "@frostpine",
                "@lunarmoth",
                "@velvetfox",
                "@stonebrook",
                "@emberlark",
                "@rivermint",
                "@cloudwren",
                "@drizzlebee",
                "@starlingo"
            };

            long[] scoresToSet = new long[] {
                369,
                362,
                348,
                345,
                334,
                329,
                317,
                313,
                312,
                271,
                266,
                252,
                232,
                201,
                182,
                126,
                125,
                123,
                102,
                84
            };

            for( int i = 0; i < scoresToSet.Length; i++ )
            {
                LocalScore new_ls = new LocalScore();
                new_ls.rank = i;
                new_ls.userID = testNames[i%testNames.Length];
                new_ls.formattedValue = string.Format ("{0:n0}", scoresToSet[i%scoresToSet.Length]);
                new_ls.date = System.DateTime.MinValue;
                new_ls.value = scoresToSet[i%scoresToSet.Length];
                new_ls.leaderboardID = id;
                
                scoreList.Add(new_ls);
            }
        }

        _scores = scoreList.ToArray();
    }

	public void LoadScores(System.Action<bool> callback)
    {
        List<LocalScore> scoreList = new List<LocalScore>();
        // An id of Floodscore, for example, is read from Application.dataPath/Floodscore.xml.
        string filePath = Application.dataPath+"/"+_id+".xml";
         
        // When the file is missing the defaults are the board; when it is unreadable they stand in
        // and the callback is told the load failed.
        if( !File.Exists(filePath) )
        {
            LoadDefaultScores();
            if (callback != null)
                callback(true);
            return;
        }
                
        XmlSerializer lbSerializer = new XmlSerializer(typeof(LocalScore));
        FileStream leaderboardFile = new FileStream(filePath,FileMode.Open);
        XmlReader reader = XmlReader.Create(leaderboardFile);
        
        try
        {
            // The file is expected to hold a Scores root with one LocalScore element per entry, as
            // SaveScores writes it; reading stops at the first element that is not a LocalScore.
            reader.ReadStartElement("Scores");
            
            while (lbSerializer.CanDeserialize(reader))
            {
                scoreList.Add(lbSerializer.Deserialize(reader) as LocalScore);
            }
        }
        catch( System.Exception )
        {
            LoadDefaultScores();
            reader.Close();
            leaderboardFile.Close();

            if (callback != null)
                callback(false);
            return;
        }
       
        reader.Close();
        leaderboardFile.Close();
        
        _scores = scoreList.ToArray();
        
        // The top entry becomes the local user's score; the missing-file path leaves this field as
        // it was.
        if( _scores.Length > 0 )
            _localUserScore = _scores[0];

		if (callback != null)
		{
			callback(true);
		}
    }
    
    public void SaveScores()
    {
        XmlSerializer lbSerializer = new XmlSerializer(typeof(LocalScore));
        // Create truncates, so no bytes of a longer earlier file remain after the new XML.
        FileStream leaderboardFile = new FileStream(Application.dataPath+"/"+_id+".xml",FileMode.Create,FileAccess.ReadWrite,FileShare.None);
        XmlWriter writer = XmlWriter.Create(leaderboardFile);

        // WriteStartDocument(true) marks the XML as standalone; each entry is serialized as its
        // own element under the Scores root that LoadScores expects.
        writer.WriteStartDocument(true);
        writer.WriteStartElement("Scores");
        
        
        foreach( LocalScore ls in _scores )
        {
            lbSerializer.Serialize(writer, ls);
        }
        
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
        
        writer.Close();
       
        
        leaderboardFile.Close();
    }

    public virtual void SubmitScore(IScore newScore)
    {
        // Reading scores first loads the board if needed; the copy is then edited and swapped in
        // whole.
        List<LocalScore> newScoreList = new List<LocalScore>((LocalScore[])scores);
        bool inserted = false;
        
        for( int i = 0; i < newScoreList.Count; i++ )
        {
            if( (!inserted) )
            {
                // The new entry goes above the first entry whose value it equals or exceeds, so
                // ties rank the newer score higher. E.g. submitting 200 to [300, 200, 100] puts it
                // at index 1 with rank 1, and the later loop steps raise the old 200 and 100 to
                // ranks 2 and 3.
                if( newScore.value >= newScoreList[i].value )
                {
                    LocalScore newLocalScore = (LocalScore)newScore;
                    newLocalScore.rank = i;
                    
                    // Only a new top score replaces the local user score.
                    if( i == 0 )
                        _localUserScore = newLocalScore;
                    
                    newScoreList.Insert(i,newLocalScore);
                    
                    inserted = true;
                }
            }
            else
            {
                newScoreList[i].rank++;
            }
        }
        
        // A score lower than every entry, or any score on an empty board, is appended with rank
        // equal to the entry count.
        if( !inserted )
        {
            LocalScore newLocalScore = (LocalScore)newScore;
            newLocalScore.rank = newScoreList.Count;
            
            newScoreList.Add(newLocalScore);
        }
        
        _scores = newScoreList.ToArray();
        
        SaveScores();

        // The achievement event is raised for every submission, whether or not the score reached
        // the top.
        Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.NewLeaderboardPos);
    }
}

[XmlRoot("LocalScore")]
public class LocalScore : IScore
{	
    [XmlAttribute("Rank")]
    private int _rank;

    [XmlAttribute("UserID")]
    private string _userID;
    
    [XmlAttribute("FormattedValue")]
    private string _formattedValue;
    
    [XmlAttribute("Date")]
    private System.DateTime _date;

    [XmlAttribute("Value")]
    private long _value;
    
    [XmlAttribute("LeaderboardID")]
    private string _leaderboardID;


    /// <summary>
    /// XmlSerializer needs this parameterless constructor to create entries while reading.
    /// </summary>
    public LocalScore()
{
}
	
	/// <summary>
	/// Rank stays 0 until SubmitScore places the entry on a board.
	/// </summary>
	public LocalScore(long newValue, string leaderboard, string newUserId, string newFormattedValue, System.DateTime newDate)
	{
		_value = newValue;
		_leaderboardID = leaderboard;
        _userID = newUserId;
        _formattedValue = newFormattedValue;
		_date = newDate;
	}
	
	#region IScore methods
	public int rank 
	{ 
		get { return _rank; } 
		set { _rank = value; } 
	}
	
	public string userID
	{
		get { return _userID;}
		set { _userID = value;}
	}

	public string formattedValue
	{
		get { return _formattedValue;}
		set { _formattedValue = value;}
	}
	
	public System.DateTime date 
	{ 
		get { return _date; } 
		set { _date = value; } 
	}

	public long value 
	{ 
		get { return _value; } 
		set { _value = value; } 
	}
	
	public string leaderboardID 
	{ 
		get { return _leaderboardID; } 
		set { _leaderboardID = value; } 
	}
	#endregion

    #region IScore reporting
	/// <summary>
	/// Routes the entry through LeaderboardSettings.ReportScore, which picks the board from
	/// leaderboardID; the callback is not called.
	/// </summary>
	public void ReportScore(System.Action<bool> callback)
	{
		Settings<LeaderboardSettings>.Instance.ReportScore(this);
	}
    #endregion
}
