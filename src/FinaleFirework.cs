/*
 * Picks a random entry from the inspector-set fireworkEffects and activates its powerup type and
 * data at this object's transform.
 */
using UnityEngine;

public class FinaleFirework : MonoBehaviour {
	
	public FireworkEffect[] fireworkEffects;
	
	private void ActivateRandomPowerupEffect() {
		FireworkEffect effect = GetRandomFireworkEffect();
		Settings<PowerupSettings>.Instance.ActivatePowerup(effect.type, transform, effect.data);
	}
	
	private FireworkEffect GetRandomFireworkEffect() {
		return fireworkEffects[Random.Range(0, fireworkEffects.Length)];
	}
}

[System.Serializable]
public class FireworkEffect {
	public PowerupType type;
	public GenericVariable data;
}
