using UnityEngine;
using Xunit;

public class ProgressionTests : GameTest
{
	/// <summary>
	/// Levels take their values from ProgressionSettings by level number, and their type by levels played in the
	/// run (the scene's sequence starts Normal, Normal, Power).
	/// </summary>
	[Fact]
	public void LevelsTakeValuesByNumberAndTypeByLevelsPlayed()
	{
		StartAtMenu();
		LevelController levels = Object.FindObjectOfType<LevelController>();
		ProgressionSettings progression = Settings<ProgressionSettings>.Instance;
		LevelType[] expected = { LevelType.Normal, LevelType.Normal, LevelType.Power };
		for (int played = 0; played < 3; played++)
		{
			if (played > 0)
			{
				levels.AdvanceLevel();
				Run(0.5f);
			}
			Assert.Equal(expected[played], levels.levelType);
			Assert.Equal(progression.currentLevel, levels.currentLevel);
			LevelValues values = progression.GetLevelValues(levels.currentLevel, LevelType.Normal);
			Assert.Equal((int)values.numFragsNeeded, levels.numFragsNeeded);
			Assert.Equal(values.pillSpeed, levels.pillForce);
		}
	}
}
