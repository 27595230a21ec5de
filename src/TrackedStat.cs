/*
 * ScoreData holds one game's counters and derived results and converts to and from XML with
 * XmlSerializer, writing scalars as attributes of a ScoreData root and the two lists as wrapped
 * arrays. The two dictionaries are derived tallies kept out of the XML, so a loaded ScoreData has
 * them empty. TrackedStat is the component base for each reported stat: Name identifies it and
 * CalculatePointValue reduces a ScoreData to one number.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

[XmlRoot("ScoreData")]
public class ScoreData
{
	#region Score Data
	[XmlAttribute("numEnemiesSpawned")]
	public int				numEnemiesSpawned;
	
	[XmlAttribute("numPrimaryInputs")]
	public int				numPrimaryInputs;
	
	[XmlAttribute("numEnemiesHit")]
	public int				numEnemiesHit;
	
	[XmlAttribute("numSameColorEnemiesHit")]
	public int				numSameColorEnemiesHit;
	
	[XmlAttribute("numDifferentColorEnemiesHit")]
	public int				numDifferentColorEnemiesHit;
	
	[XmlAttribute("numColorSwitches")]
	public int				numColorSwitches;
	
	[XmlAttribute("numKillZoneCollisions")]
	public int				numKillZoneCollisions;
	
	[XmlAttribute("numShieldImpacts")]
	public int				numShieldImpacts;

	[XmlAttribute("numShieldImpactKills")]
	public int				numShieldImpactKills;
	
	[XmlAttribute("numCurrentLives")]
	public int				numCurrentLives;
	
	[XmlAttribute("levelReached")]
	public int				levelReached;

	[XmlAttribute("scoreValue")]
	public int				scoreValue;

	[XmlAttribute("totalGameTime")]
	public int				totalGameTime;

	[XmlAttribute("highCombo")]
	public int				highCombo;

	[XmlAttribute("averageCombo")]
	public int				averageCombo;

	[XmlAttribute("livesRemaining")]
	public int				livesRemaining;

	[XmlAttribute("tabletsKilled")]
	public int				tabletsKilled;
	
	[XmlAttribute("mgEarned")]
	public int				mgEarned;

	[XmlAttribute("powerupsDropped")]
	public int				powerupsDropped;

	[XmlAttribute("balance")]
	public int				balance;

	[XmlAttribute("lifetimeBalance")]
	public int				lifetimeBalance;
	
	/// <summary>
	/// Running total during play; finalScore gets its value when the game is logged.
	/// </summary>
	[XmlAttribute("currentScore")]
	public ulong				currentScore;

	[XmlAttribute("finalScore")]
	public ulong				finalScore;

	[XmlAttribute("powerupsUsed")]
	public int				powerupsUsed;

	[XmlArrayAttribute("powerupTracker")]
	[XmlArrayItemAttribute("powerup")]
	public List<PowerupType>		powerupTracker;

	/// <summary>
	/// Kept out of the XML, so after FromXmlString it is empty even when powerupTracker has
	/// entries.
	/// </summary>
	[XmlIgnore]
	public	Dictionary<PowerupType, int>	powerupCounts;

	[XmlAttribute("favoritePowerup")]
	public PowerupType		favoritePowerup;

	[XmlAttribute("perfectClears")]
	public int				perfectClears;

	[XmlAttribute("flawlessClears")]
	public int				flawlessClears;

	[XmlAttribute("rainbowBonuses")]
	public int				rainbowBonuses;

	[XmlAttribute("misses")]
	public int 				misses;

	[XmlAttribute("tabletFrenzyCount")]
	public int				tabletFrenzyCount;

	[XmlArrayAttribute("comboTracker")]
	[XmlArrayItemAttribute("combo")]
	public List<int>		comboTracker;
	
	/// <summary>
	/// Not serialized either, so HighCombo gives 0 for a loaded ScoreData while AverageCombo still
	/// works from comboTracker.
	/// </summary>
	[XmlIgnore]
	public	Dictionary<int, int>	comboLengths;
	
	#endregion
	
	/// <summary>
	/// XmlSerializer needs and calls this public parameterless constructor, so loaded data starts
	/// with empty collections that the XML lists then fill.
	/// </summary>
	public ScoreData()
	{
		InitializeData();
	}

	public ScoreData(int levelReached, int startScore)
	{
		this.currentScore = (ulong)startScore;
		this.levelReached = levelReached;
		InitializeData();
	}

	/// <summary>
	/// Zeroes the counters, sets level 1 and clears the collections in place, creating any that are
	/// null; finalScore, totalGameTime, highCombo, averageCombo, livesRemaining, scoreValue and
	/// balance keep their values.
	/// </summary>
	public void Reset()
	{
		currentScore = 0;
		levelReached = 1;
		numEnemiesSpawned = numPrimaryInputs = numEnemiesHit = numSameColorEnemiesHit = numDifferentColorEnemiesHit = numColorSwitches =
			numKillZoneCollisions = numShieldImpacts = numShieldImpactKills = numCurrentLives = tabletsKilled = lifetimeBalance = mgEarned = powerupsDropped =
			powerupsUsed = perfectClears = flawlessClears = rainbowBonuses = misses = tabletFrenzyCount = 0;

		favoritePowerup = PowerupType.ExtraLife;

		if(comboLengths == null)
			comboLengths = new Dictionary<int, int>();
		comboLengths.Clear();

		if(comboTracker == null)
			comboTracker = new List<int>();
		comboTracker.Clear();
		
		if(powerupCounts == null)
			powerupCounts = new Dictionary<PowerupType, int>();
		powerupCounts.Clear();
		
		if(powerupTracker == null)
			powerupTracker = new List<PowerupType>();
		powerupTracker.Clear();
	}

	public float GetAccuracy()
	{
		// With no hits and no misses there is nothing to rate, and the accuracy is 0.
		float totalAttempts = numSameColorEnemiesHit + numDifferentColorEnemiesHit + misses;
		if (totalAttempts == 0) return 0f;
		// totalAttempts is a float, so this divides as floats: 6 same-color hits, 2
		// different-color hits and 2 misses give 6/10 = 0.6.
		return numSameColorEnemiesHit / totalAttempts;

	}
	
	
	public string ToXmlString()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(ScoreData));
		StringWriter writer = new StringWriter();
		serializer.Serialize(writer, this);
		return writer.ToString();
	}
	
	public static ScoreData FromXmlString(string score)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(ScoreData));
		using(TextReader reader = new StringReader(score))
		{
			// Malformed XML makes Deserialize throw InvalidOperationException.
			return serializer.Deserialize(reader) as ScoreData;
		}
	}

	private void InitializeData()
	{
		// Unlike Reset, this replaces the collections with new ones and leaves every counter
		// alone.
		comboTracker = new List<int>();
		comboLengths = new Dictionary<int, int>();
		powerupTracker = new List<PowerupType>();
		powerupCounts = new Dictionary<PowerupType, int>();
		favoritePowerup = PowerupType.ExtraLife;
	}
}

/// <summary>
/// Stats are components so they can be listed in ScoreManager.statsTracked; Name doubles as the
/// board id and the key into its board map.
/// </summary>
[Serializable]
public abstract class TrackedStat : MonoBehaviour
{
	public abstract string Name ();
	public abstract ulong CalculatePointValue (ScoreData data);
}
