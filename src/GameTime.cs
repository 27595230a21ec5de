/*
 * Reports the game's recorded totalGameTime as this stat's value.
 */
using UnityEngine;

public class GameTime : TrackedStat 
{
	public override string Name()
	{
		return "GameTime";
	}
	
	public override ulong CalculatePointValue(ScoreData data)
	{
		return (ulong)data.totalGameTime;
	}
	
}
