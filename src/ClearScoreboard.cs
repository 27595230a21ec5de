/*
 * Settings button whose activation only writes pending PlayerPrefs changes to disk.
 */
using UnityEngine;

public class ClearScoreboard : SettingsButton
{
	public override void Activate()
	{
		PlayerPrefs.Save();
	}
}
