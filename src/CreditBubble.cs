/*
 * Clickable credit bubble: a mouse or cursor press hides both renderers, disables the collider,
 * plays explosion particles and makes its CreditExplosion spell out the assigned credit pair.
 */
using UnityEngine;

public class CreditBubble : MonoBehaviour {
	public ParticleSystem explosionParticles;
	public CreditExplosion creditExplosion;
	public Renderer sphere;

	public void SetCreditInfo(CreditPair creditPair) {
		creditExplosion.SetCreditInfo(creditPair);
	}

	private void OnCursorDown() {
		TurnOffDisplay();

		explosionParticles.Play();
		
		creditExplosion.Explode();
	}

	void OnMouseDown() {
		TurnOffDisplay();
		
		explosionParticles.Play();
		
		creditExplosion.Explode();
	}

	void OnCollisionEnter() {
		explosionParticles.Play();
	}

	void TurnOffDisplay() {
		sphere.renderer.enabled = false;
		renderer.enabled = false;
		collider.enabled = false;
	}
}
