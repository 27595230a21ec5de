/*
 * One stat slot: name selects the logic method, title labels the item, location places it, and
 * display caches the spawned item.
 */
using UnityEngine;

[System.Serializable]
public class ProgressStatPositionInfo
{
	public string name;
	public string title;
	public Transform location;
	public ProgressStatItem display;
}
