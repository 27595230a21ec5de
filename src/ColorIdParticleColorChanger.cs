/*
 * Extends ColorChanger to tint a particle system. Unless shouldOnlyChangeColor is set, it also
 * lowers the system's gravity as the current combo grows.
 */
using UnityEngine;

public class ColorIdParticleColorChanger : ColorChanger 
{
	public float maxGrav = 0.7f;
	public bool shouldOnlyChangeColor;
	public bool updateAllParticles;
	public bool maxComboParticles;
	public GameManager gameManager;
	
	private ParticleSystem _particles;
	
	public void Start()
	{
		_particles = GetComponent<ParticleSystem>();
	}
	
	public void Update()
	{
		if (shouldOnlyChangeColor)
		{
			return;
		}
		
		float comboFraction = 0.0f;
		
		if (gameManager != null)
		{
			// Combo fraction is combo length over the first combo stage length; at the full
			// stage length gravity reaches zero.
			comboFraction = (float)gameManager.currentComboLength / GameSettings.getSettings().comboStageLengths[0];
		}
		
		// Example: maxGrav 0.7 and combo 5 of a stage length 10 give fraction 0.5 and gravity
		// 0.35. Combo 15 gives 1.5 and gravity -0.35, which starts the particles when
		// maxComboParticles is set.
		_particles.gravityModifier = maxGrav - ((comboFraction) * maxGrav);
		
		if (maxComboParticles)
		{
			if (_particles.gravityModifier < 0)
			{
				_particles.Play();
			}
			else
			{
				_particles.Stop();
			}
		}
	}
	
	public override void UpdateColor()
	{
		particleSystem.startColor = GetColor();
		// startColor only affects new particles, so when updateAllParticles is set every live
		// particle is recoloured as well.
		if (updateAllParticles)
		{
			ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
			particleSystem.GetParticles(particles);
			
			
			for (int i = 0; i < particleSystem.particleCount; i++)
			{
				particles[i].color = GetColor();
			}
			
			particleSystem.SetParticles(particles, particleSystem.particleCount);
		}
	}
}
