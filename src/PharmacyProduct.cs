/*
 * Holds one pharmacy item's data, plus two derived flags.
 */
using UnityEngine;

public class PharmacyProduct
{
	public string guid;
	public string name;
	public string type;
	public string description;
	public int currentUpgradeLevel;
	public int totalUpgradeLevel;
	public int nextUpgradeCost;
	public bool isEquippable;
	public bool isEquipped;
	public Texture badgeTexture;
	public Texture iconTexture;
	public bool isPurchased;
	public bool isNew;
	
	public bool isUpgradable 
	{ 
		// A purchased item at level 2 of 3 is upgradable; at 3 of 3 it is maxed, and an
		// unpurchased item is neither.
		get { return isPurchased && currentUpgradeLevel < totalUpgradeLevel; }
	}
	
	public bool isMaxed
	{ 
		get { return isPurchased && !isUpgradable; }
	}
}
