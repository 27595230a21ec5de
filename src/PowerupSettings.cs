/*
 * Holds a catalogue of powerups looked up by name. It resolves the current profile's equipped
 * products to powerups and activates a powerup by calling the method on logic that is named after
 * its type. It also decides whether the equipped set allows a powerup level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerupSettings : Settings<PowerupSettings>
{
	public List<PowerupInfo> powerups = new List<PowerupInfo>();
	public int defaultPowerupFrequency;
	public int defaultBombRadius;
	public float bombRadiusParticleSizeModifier;
	public PowerupLogic logic;

	/// <summary>
	/// A linear search that returns the first entry whose name matches exactly, or null if none
	/// does.
	/// </summary>
	public Powerup GetPowerupByName(string name)
	{
		foreach(PowerupInfo pi in powerups)
		{
			if (pi.name == name)
				return pi.powerup;
		}
		return null;
	}

	public bool CheckForPowerupByName(string name)
	{
		foreach(PowerupInfo pi in powerups)
		{
			if (pi.name == name)
				return true;
		}
		return false;
	}

	private List<Powerup> _equippedPowerups;
	private GameManager __game;
	
	private GameManager _game
	{
		get
		{
			if (__game == null)
				__game = (GameManager) FindObjectOfType(typeof(GameManager));
			return __game;
		}
	}

	public List<Powerup> GetEquippedPowerups()
	{
		List<Powerup> powerups = new List<Powerup>();
		// Profile entries with no matching powerup are skipped. Each powerup found gets its
		// product's data assigned before it is returned.
		List<ProductInfo> equippedPowerups = ProfileManager.GetCurrentProfile().GetEquippedPowerups();

		foreach(ProductInfo productInfo in equippedPowerups)
		{
			Powerup p = GetPowerupByName(productInfo.product.name);
			if (p == null) continue;
			p.data = productInfo.GetData();
			powerups.Add(p);
		}

		return powerups;
	}
	
	public void ActivatePowerup(Powerup powerup)
	{
		ActivatePowerup(powerup.type, powerup.transform, powerup.data);
	}

	public void ActivatePowerup(PowerupType type, Transform t, GenericVariable data)
	{
		if (Google.analytics != null)
		{
			// Logs an analytics event only when Google.analytics is set. The event name is the
			// type followed by "Used_".
			string name = type.ToString() + "Used_";
			Google.analytics.logEvent("GameEvents", "GamePlay", name);
		}

		if (type != PowerupType.Flashbang)
			Settings<SfxSettings>.Instance.PlaySound( "TriggerPowerup" );

		
		// Dispatches by name: type Gunship calls the Gunship method on logic with (t, data). Each
		// PowerupType therefore needs a method of that name.
		Reflection.CallFunctionByName(logic, type.ToString(), new System.Object[] { t, data });
	}	

	public bool CheckIfAllowPowerupLevel()
	{
		// Returns true when anything is equipped, except when the only powerup is Gunship. An
		// empty set and [Gunship] give false; [Gunship, another] gives true.
		List<Powerup> equippedPowerups = GetEquippedPowerups();

		if (equippedPowerups.Count == 1 && equippedPowerups[0].type == PowerupType.Gunship)
			return false;

		if (equippedPowerups.Count > 0)
			return true;

		return false;
	}
}
