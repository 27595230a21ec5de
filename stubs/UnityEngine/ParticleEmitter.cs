// Part of the Unity engine stand-in: the legacy particles, UnityEngine.ParticleEmitter, ParticleAnimator, ParticleRenderer and Particle (data only, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		/// Seconds left to live.
		public float energy;
		public Color color;
	}

	/// While `emit` is on, emits between minEmission and maxEmission particles a second; Emit() adds
	/// that many at once. Particles live minEnergy..maxEnergy seconds and move by their velocity.
	/// Nothing happens while the emitter is disabled. Ticked in scaled time.
	public class ParticleEmitter : Component, IEngineTick
	{
		bool m_Enabled = true;
		List<Particle> m_Particles = new List<Particle>();
		float m_EmitDebt;

		public bool emit = true;
		public float minEnergy = 3f;
		public float maxEnergy = 3f;
		public float minEmission = 50f;
		public float maxEmission = 50f;
		public Vector3 worldVelocity;
		public Vector3 localVelocity;
		public Vector3 rndVelocity;
		public bool useWorldSpace = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public int particleCount { get { return m_Particles.Count; } }

		/// A copy of the live particles; setting replaces them (particles with no energy left go).
		public Particle[] particles
		{
			get { return m_Particles.ToArray(); }
			set
			{
				m_Particles.Clear();
				if (value == null) return;
				foreach (Particle p in value) if (p.energy > 0f) m_Particles.Add(p);
			}
		}

		public void Emit()
		{
			Emit((int)Mathf.Round(Random.Range(minEmission, maxEmission)));
		}

		public void Emit(int count)
		{
			Vector3 origin = useWorldSpace ? transform.position : Vector3.zero;
			Vector3 local = useWorldSpace ? transform.rotation * localVelocity : localVelocity;
			Vector3 world = useWorldSpace ? worldVelocity : Quaternion.Inverse(transform.rotation) * worldVelocity;
			for (int i = 0; i < count; i++)
			{
				Particle p = new Particle();
				p.position = origin;
				p.velocity = local + world + new Vector3(Random.Range(-rndVelocity.x, rndVelocity.x), Random.Range(-rndVelocity.y, rndVelocity.y), Random.Range(-rndVelocity.z, rndVelocity.z));
				p.energy = Random.Range(minEnergy, maxEnergy);
				p.color = Color.white;
				m_Particles.Add(p);
			}
		}

		public void ClearParticles()
		{
			m_Particles.Clear();
		}

		void IEngineTick.EngineTick(float deltaTime)
		{
			if (!m_Enabled) return;
			for (int i = m_Particles.Count - 1; i >= 0; i--)
			{
				Particle p = m_Particles[i];
				p.energy -= deltaTime;
				if (p.energy <= 0f) { m_Particles.RemoveAt(i); continue; }
				p.position += p.velocity * deltaTime;
				m_Particles[i] = p;
			}
			if (emit)
			{
				m_EmitDebt += Random.Range(minEmission, maxEmission) * deltaTime;
				int n = Mathf.FloorToInt(m_EmitDebt);
				m_EmitDebt -= n;
				Emit(n);
			}
		}
	}

	/// The colours a legacy particle takes over its life (held only).
	public sealed class ParticleAnimator : Component
	{
		public Color[] colorAnimation = new Color[] { Color.white, Color.white, Color.white, Color.white, Color.white };
	}

	public sealed class ParticleRenderer : Renderer
	{
	}
}
