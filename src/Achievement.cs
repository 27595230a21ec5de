/*
 * Serializable data for a single achievement: icon, platform identifier, display text and an
 * AchievementListener created with each instance.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class Achievement : UniqueObject {
	public Texture2D icon;
    public string platformId;
	public string title = "New Achievement";
	public string description = "Description";
    public AchievementListener listener = new AchievementListener();
}
