/*
 * Reports the level stored in the score data as this stat's value.
 */
using UnityEngine;

public class LevelReached : TrackedStat 
{
	public override string Name()
	{
		return "LevelReached";
	}
	
	public override ulong CalculatePointValue(ScoreData data)
	{
		return (ulong)data.levelReached;
	}
	
}
