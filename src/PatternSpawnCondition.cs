/*
 * Serializable record tying a pattern name and level to a trigger, by pills killed, pills
 * remaining or time, with timing and repeat options.
 */
using System;

[Serializable]
public class PatternSpawnCondition
{
    public string patternName;
    public int level;
    public CONDITION_TYPE conditionType;
    public float conditionValue;
    public bool keepSpawning;
    public float spawnDelay;
    public float spawnHoldDuration;
    public bool fired;
	
	public enum CONDITION_TYPE
	{
		PILLS_KILLED = 0,
		PILLS_REMAIN,
		TIME
	}
}
