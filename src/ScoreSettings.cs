/*
 * Looks up checkpoint scores and letter ratings from arrays set in the inspector. Ratings depend
 * on the level reached and the mode. Some tiers also require that nothing is equipped in the
 * current profile.
 */
using UnityEngine;
using System;

public class ScoreSettings : Settings<ScoreSettings>
{
	public CheckpointScore[] checkpointScores;
	public ChallengeModeRating[] challengeModeRatings;
	public ChallengeModeRating[] proModeRatings;

	public int GetCheckpointScore(int level)
	{
		// Challenge mode never awards checkpoint scores. Otherwise the first entry with a matching
		// level wins, and 0 is returned if none matches.
		if (_game.CheckIfChallengeMode()) return 0;

		foreach(CheckpointScore score in checkpointScores)
		{
			if (score.checkpointLevel == level)
				return score.checkpointScore;
		}

		return 0;
	}

	public string GetRating(int levelReached, LevelType type)
	{
		ChallengeModeRating[] ratings = type == LevelType.Pro ? proModeRatings : challengeModeRatings;
		// Assumes the ratings array is non-empty and sorted ascending by goal. The loop walks up
		// while tiers are reached and stops at the first miss: goals 0, 5, 10 with level 7 give
		// the second tier. ratings[0] is returned even when it is not reached, and a failed
		// no-powerups tier blocks every higher tier.
		ChallengeModeRating rating = ratings[0];
		for(int i = 0; i < ratings.Length; i++)
		{
			if (ratings[i].CheckIfRatingReached( levelReached ))
			{
				rating = ratings[i];
			}
			else
			{
				break;
			}
		}

		return rating.letterRating;
	}

	private GameManager _game
	{
		get { return Settings<GlobalReferenceSettings>.Instance.game; }
	}
}

[Serializable]
public class CheckpointScore
{
	public int checkpointLevel;
	public int checkpointScore;
}

[Serializable]
public class ChallengeModeRating
{
	public string letterRating;
	public int goal;
	public bool requiresNoPowerups;

	private PlayerProfile _profile
	{
		get { return ProfileManager.GetCurrentProfile(); }
	}

	public bool CheckIfRatingReached(int levelReached)
	{
		// A tier is reached when levelReached >= goal. If requiresNoPowerups is set, the profile
		// must also have no equipped powerups.
		bool checkLevelGoal = levelReached >= goal;

		if (requiresNoPowerups)
		{
			if (checkLevelGoal && _profile.GetEquippedPowerups().Count == 0)
				return true;
		}
		else if (checkLevelGoal)
		{
			return true;
		}

		return false;
	}
}
