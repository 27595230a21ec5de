/*
 * A local board ordered by recency rather than value: each submitted score goes to the top.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class LocalTimeBasedLeaderboard : LocalLeaderboard 
{
	public LocalTimeBasedLeaderboard(string newId, uint maxRange, string newTitle) : base(newId, maxRange, newTitle)
	{}

    public override void SubmitScore(IScore newScore)
    {
		List<LocalScore> newScoreList = new List<LocalScore>((LocalScore[])scores);

		LocalScore newLocalScore = (LocalScore)newScore;
		// Every submission becomes rank 0 and all older entries move down one rank before the list
		// is saved; no achievement event is raised.
		newLocalScore.rank = 0;
		
		newScoreList.Insert(0,newLocalScore);

        for (int i = 1; i < newScoreList.Count; i++)
        {
			newScoreList[i].rank++;
        }

		_scores = newScoreList.ToArray();
		
		SaveScores();
    }
}
