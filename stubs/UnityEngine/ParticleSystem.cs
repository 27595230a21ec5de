// Part of the Unity engine stand-in: UnityEngine.ParticleSystem (particles kept as data, aged and moved, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace
	{
		Local = 0,
		World = 1
	}

	/// A playing system emits emissionRate particles a second for `duration` seconds (over and over
	/// when looping); Emit(n) adds n at once. Particles start at the system's position, fly along its
	/// forward axis at startSpeed, fall by gravityModifier and die after startLifetime. A system that
	/// is done emitting plays on until its last particle dies. With playOnAwake (the default) it
	/// starts afresh when its object wakes. Ticked in scaled time.
	public sealed class ParticleSystem : Component, IEngineTick, ICloneHook
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float lifetime;
			public float startLifetime;
			public Color32 color;
		}

		public struct CollisionEvent
		{
			internal Vector3 m_Normal;
			internal Collider m_Collider;

			/// The collider's surface direction at the hit (from the box centre).
			public Vector3 normal { get { return m_Normal; } }
		}

		public Color startColor = Color.white;
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float startLifetime = 5f;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public float gravityModifier;
		public ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
		public bool loop = true;
		public float duration = 5f;
		public bool playOnAwake = true;
		public int maxParticles = 1000;

		/// Host-facing (Unity 4 sets it in the inspector's Collision module): when on, a particle
		/// that enters an enabled, non-trigger collider on a layer in collidesWith dies there, and
		/// OnParticleCollision is sent to this object (with the collider's object) and to the
		/// collider's object (with this object).
		public bool collisionEnabled;
		public int collidesWith = -1;

		WakeWatch m_Wake;
		List<Particle> m_Particles = new List<Particle>();
		List<CollisionEvent> m_Collisions = new List<CollisionEvent>();
		bool m_Playing;
		bool m_Paused;
		bool m_Emitting;
		float m_Time;
		float m_EmitDebt;

		public ParticleSystem() { m_Wake.Born(); }

		public bool isPlaying { get { Wake(); return m_Playing && !m_Paused; } }

		public int particleCount { get { return m_Particles.Count; } }

		/// Collision events of the last frame.
		public int safeCollisionEventSize { get { return m_Collisions.Count; } }

		public void Play() { Play(true); }

		/// Starts a stopped system from its beginning; a paused one goes on.
		public void Play(bool withChildren)
		{
			m_Wake.Touch();
			if (m_Paused) m_Paused = false;
			else if (!m_Playing || !m_Emitting)
			{
				m_Time = 0f;
				m_EmitDebt = 0f;
				m_Playing = true;
				m_Emitting = true;
			}
			if (withChildren) foreach (ParticleSystem child in Children()) child.Play(false);
		}

		/// Stops emitting; the particles already out live on.
		public void Stop() { Stop(true); }

		void Stop(bool withChildren)
		{
			m_Wake.Touch();
			m_Playing = false;
			m_Paused = false;
			m_Emitting = false;
			m_Time = 0f;
			if (withChildren) foreach (ParticleSystem child in Children()) child.Stop(false);
		}

		public void Pause(bool withChildren)
		{
			m_Wake.Touch();
			if (m_Playing) m_Paused = true;
			if (withChildren) foreach (ParticleSystem child in Children()) child.Pause(false);
		}

		public void Clear() { Clear(true); }

		public void Clear(bool withChildren)
		{
			m_Particles.Clear();
			if (withChildren) foreach (ParticleSystem child in Children()) child.Clear(false);
		}

		/// True while it or a child system emits or has particles.
		public bool IsAlive()
		{
			if (isPlaying || m_Particles.Count > 0) return true;
			foreach (ParticleSystem child in Children()) if (child.isPlaying || child.particleCount > 0) return true;
			return false;
		}

		/// Adds count particles now, playing or not.
		public void Emit(int count)
		{
			bool world = simulationSpace == ParticleSystemSimulationSpace.World;
			Vector3 origin = world ? transform.position : Vector3.zero;
			Vector3 direction = world ? transform.rotation * Vector3.forward : Vector3.forward;
			for (int i = 0; i < count && m_Particles.Count < maxParticles; i++)
			{
				Particle p = new Particle();
				p.position = origin;
				p.velocity = direction * startSpeed;
				p.lifetime = startLifetime;
				p.startLifetime = startLifetime;
				p.color = startColor;
				m_Particles.Add(p);
			}
		}

		/// Copies up to particles.Length live particles; returns how many.
		public int GetParticles(Particle[] particles)
		{
			int n = Mathf.Min(particles.Length, m_Particles.Count);
			for (int i = 0; i < n; i++) particles[i] = m_Particles[i];
			return n;
		}

		/// The live particles become the first `size` of the array.
		public void SetParticles(Particle[] particles, int size)
		{
			m_Particles.Clear();
			for (int i = 0; i < size && i < particles.Length; i++) m_Particles.Add(particles[i]);
		}

		/// The last frame's collision events with the given object; returns how many were copied.
		public int GetCollisionEvents(GameObject go, CollisionEvent[] collisionEvents)
		{
			int n = 0;
			foreach (CollisionEvent e in m_Collisions)
			{
				if (n >= collisionEvents.Length) break;
				if (e.m_Collider != null && e.m_Collider.gameObject == go) collisionEvents[n++] = e;
			}
			return n;
		}

		IEnumerable<ParticleSystem> Children()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
				if (ps != this) yield return ps;
		}

		void Wake()
		{
			if (!m_Wake.Check(this, true)) return;
			m_Wake.MarkWoken();
			if (!playOnAwake) return;
			m_Particles.Clear();
			m_Playing = false;
			m_Paused = false;
			Play(false);
		}

		void ICloneHook.OnCloned()
		{
			m_Wake.Forget();
		}

		void IEngineTick.EngineTick(float deltaTime)
		{
			Wake();
			m_Collisions.Clear();
			if (m_Paused) return;

			for (int i = m_Particles.Count - 1; i >= 0; i--)
			{
				Particle p = m_Particles[i];
				p.lifetime -= deltaTime;
				if (p.lifetime <= 0f) { m_Particles.RemoveAt(i); continue; }
				p.velocity += Physics.gravity * gravityModifier * deltaTime;
				p.position += p.velocity * deltaTime;
				m_Particles[i] = p;
			}

			if (m_Emitting)
			{
				float span = loop ? deltaTime : Mathf.Min(deltaTime, duration - m_Time);
				if (enableEmission && span > 0f)
				{
					m_EmitDebt += emissionRate * span;
					int n = Mathf.FloorToInt(m_EmitDebt);
					m_EmitDebt -= n;
					Emit(n);
				}
				m_Time += deltaTime;
				if (m_Time >= duration)
				{
					if (loop && duration > 0f) m_Time %= duration;
					else m_Emitting = false;
				}
			}
			if (m_Playing && !m_Emitting && m_Particles.Count == 0) m_Playing = false;

			if (collisionEnabled) Collide();
		}

		void Collide()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (Collider c in Engine.AllComponents<Collider>())
				if (c.enabled && !c.isTrigger && (collidesWith & (1 << c.gameObject.layer)) != 0) colliders.Add(c);
			if (colliders.Count == 0) return;
			List<GameObject> hit = new List<GameObject>();
			for (int i = m_Particles.Count - 1; i >= 0; i--)
			{
				Vector3 position = m_Particles[i].position;
				if (simulationSpace == ParticleSystemSimulationSpace.Local) position = transform.TransformPoint(position);
				foreach (Collider c in colliders)
				{
					Bounds b = c.bounds;
					if (!b.Contains(position)) continue;
					CollisionEvent e = new CollisionEvent();
					e.m_Normal = (position - b.center).normalized;
					e.m_Collider = c;
					m_Collisions.Add(e);
					if (!hit.Contains(c.gameObject)) hit.Add(c.gameObject);
					m_Particles.RemoveAt(i);
					break;
				}
			}
			foreach (GameObject other in hit)
			{
				if (this == null) return;
				if (other == null) continue;
				gameObject.SendMessage("OnParticleCollision", other, SendMessageOptions.DontRequireReceiver);
				if (other != null) other.SendMessage("OnParticleCollision", gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
