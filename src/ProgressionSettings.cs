using UnityEngine;

/// <summary>
/// Level progression: how many levels a run has, which level type each level played is, and the
/// values of every level by type, for normal and challenge runs.
/// </summary>
public class ProgressionSettings : Settings<ProgressionSettings>
{
	public int numLevels;
	public int numChallengeLevels;
	public int proChallengeUnlockLevel;
	public bool noDeath;
	public bool allowSpecialGameplay;

	/// <summary>
	/// Level type by levels played in a run, repeated when the run outlasts it; empty means Normal.
	/// </summary>
	public LevelType[] levelTypeSequence;

	/// <summary>
	/// Level values per level type; a type without its own table uses the first one.
	/// </summary>
	public LevelTable[] levelTables;

	/// <summary>
	/// The level being played, written by LevelController.
	/// </summary>
	public int currentLevel { get; set; }

	public LevelType GetCurrentLevelType(int levelsPlayed)
	{
		if (levelTypeSequence.Length == 0)
		{
			return LevelType.Normal;
		}
		return levelTypeSequence[levelsPlayed % levelTypeSequence.Length];
	}

	public LevelValues GetLevelValues(int level, LevelType type)
	{
		return GetEntry(GetTable(type).levels, level);
	}

	public LevelValues GetChallengeLevelValues(int level, LevelType type)
	{
		return GetEntry(GetTable(type).challengeLevels, level);
	}

	private LevelTable GetTable(LevelType type)
	{
		foreach (LevelTable table in levelTables)
		{
			if (table.type == type)
			{
				return table;
			}
		}
		return levelTables[0];
	}

	/// <summary>
	/// Levels count from 1; the last entry serves every level past the end of the list.
	/// </summary>
	private LevelValues GetEntry(LevelValues[] values, int level)
	{
		return values[Mathf.Clamp(level - 1, 0, values.Length - 1)];
	}

	/// <summary>
	/// The values of one level type, by level number.
	/// </summary>
	[System.Serializable]
	public class LevelTable
	{
		public LevelType type;
		public LevelValues[] levels;
		public LevelValues[] challengeLevels;
	}
}
