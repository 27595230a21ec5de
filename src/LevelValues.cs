using UnityEngine;

/// <summary>
/// Tuning of one level: pill speed and counts, bomb chance and powerup timing.
/// </summary>
[System.Serializable]
public class LevelValues
{
	public float startAnimationDelayTime;
	public float pillSpeed;
	public float bombProbability;
	public float powerupEmitTime;
	public float numFragsNeeded;
	public float numPills;
	public float numTablets;
	public float numAntiPowerups;
}
