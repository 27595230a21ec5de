/*
 * Serializable record pairing a name with a Powerup; the constructor sets only the name.
 */
using UnityEngine;

[System.Serializable]
public class PowerupInfo
{
	public string name;
	public Powerup powerup;
	public PowerupInfo (string name)
	{
		this.name = name;
	}
}
