/*
 * When enabled, sets the particle start size to the game settings' bomb radius times the powerup
 * settings' size modifier; if there are no game settings, the size is left unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemSizeBasedOnProduct : MonoBehaviour {
		
	void OnEnable() {
		float particleSize = 0;

		if(GameSettings.getSettings() == null)
			return;
		
		particleSize = GameSettings.getSettings().bombRadius * Settings<PowerupSettings>.Instance.bombRadiusParticleSizeModifier; 
		
		//set particlesystem parameters
		GetComponent<ParticleSystem>().startSize = particleSize;
	}
}
