/*
 * When enabled, sets the particle start speed from velocitySettings, indexed by the named
 * product's current upgrade level in the current profile.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemVelocityBasedOnProduct : MonoBehaviour {
	public string productName;
	public float[] velocitySettings;
	
	void OnEnable() {
		// If the profile, the product or its info is missing, entry 0 is used. Otherwise, level 2,
		// for example, reads velocitySettings[2], so the array needs an entry for every reachable
		// level.
		if(ProfileManager.GetCurrentProfile() == null ||
			Settings<ProductSettings>.Instance.GetProductByName(productName) == null ||
			ProfileManager.GetCurrentProfile().GetProductInfo(Settings<ProductSettings>.Instance.GetProductByName(productName)) == null)
		{
			GetComponent<ParticleSystem>().startSpeed = velocitySettings[0];
		}
		else
		{			
			GetComponent<ParticleSystem>().startSpeed = velocitySettings[ProfileManager.GetCurrentProfile().GetProductInfo(Settings<ProductSettings>.Instance.GetProductByName(productName)).currentUpgradeLevel];
		}
	}
}
