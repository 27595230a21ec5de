/*
 * A serializable label and number pair for one stat line. The int constructor casts without a
 * check, so a negative int becomes a very large ulong.
 */
using UnityEngine;

[System.Serializable]
public class LevelStatInfo {
	public string label;
	public ulong number;
	
	public LevelStatInfo(string label, ulong number) {
		this.label = label;
		this.number = number;
	}
	
	public LevelStatInfo(string label, int number) {
		this.label = label;
		this.number = (ulong)number;
	}
}
