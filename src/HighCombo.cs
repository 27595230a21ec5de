/*
 * Reports the longest combo as a stat by taking the largest key of the comboLengths histogram; the
 * static twin lets ScoreManager compute it without an instance.
 */
using UnityEngine;

public class HighCombo : TrackedStat 
{
	public override string Name()
	{
		return "LongestCombo";
	}
	
	public override ulong CalculatePointValue(ScoreData data)
	{
		int highestComboLength = 0;
		if(data.comboLengths == null)
		{
			return (ulong)highestComboLength;
		}
		// A null or empty histogram gives 0; keys 2, 5 and 3 give 5.
		foreach(var item in data.comboLengths.Keys)
		{
			if(item > highestComboLength)
			{
				highestComboLength = item;
			}
		}
		return (ulong)highestComboLength;
	}

	public static ulong CalculateMyPointValue(ScoreData data)
	{
		int highestComboLength = 0;
		if(data.comboLengths == null)
		{
			return (ulong)highestComboLength;
		}
		foreach(var item in data.comboLengths.Keys)
		{
			if(item > highestComboLength)
			{
				highestComboLength = item;
			}
		}
		return (ulong)highestComboLength;
	}
	
}
