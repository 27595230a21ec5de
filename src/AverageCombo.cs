/*
 * Reports a game's mean combo length as a stat; the static twin lets ScoreManager compute the same
 * value without a component instance.
 */
using UnityEngine;

public class AverageCombo : TrackedStat 
{
	public override string Name()
	{
		return "AverageComboLength";
	}
	
	public override ulong CalculatePointValue(ScoreData data)
	{
		int total = 0;
		foreach(var item in data.comboTracker)
		{
			total += item;
		}
		
		// No combos gives 0; combos 3 and 4 give 7/2 = 3, truncated.
		int points = (data.comboTracker.Count == 0) ? 0 : total/data.comboTracker.Count;
		return (ulong)points;
	}
	
	public static ulong CalculateMyPointValue(ScoreData data)
	{
		int total = 0;
		foreach(var item in data.comboTracker)
		{
			total += item;
		}
		
		int points = (data.comboTracker.Count == 0) ? 0 : total/data.comboTracker.Count;
		return (ulong)points;
	}
	
}
