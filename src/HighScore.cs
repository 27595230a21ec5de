/*
 * Reports a game's finalScore unchanged as this stat's value.
 */
using UnityEngine;

public class HighScore : TrackedStat 
{
	public override string Name()
	{
		return "HighScore";
	}
	
	public override ulong CalculatePointValue(ScoreData data)
	{
		return data.finalScore;
	}
	
}
