// Part of the Unity engine stand-in: UnityEngine.Rigidbody, a body moved by its velocity in the fixed step.
namespace UnityEngine
{
	/// Forces are gathered and applied at the next Physics step, as in Unity. Bodies pass through each
	/// other and only get the messages; a solid collider without a body stops them. Inertia is taken as the mass.
	public sealed class Rigidbody : Component
	{
		const float maxAngularVelocity = 7f;

		Vector3 m_Velocity;
		Vector3 m_AngularVelocity;
		float m_Mass = 1f;
		float m_Drag;
		float m_AngularDrag = 0.05f;
		bool m_UseGravity = true;

		// Velocity changes waiting for the next step: per second (forces) and at once (impulses).
		Vector3 m_Acceleration;
		Vector3 m_VelocityChange;
		Vector3 m_AngularAcceleration;
		Vector3 m_AngularVelocityChange;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: m_Acceleration += force / m_Mass; break;
				case ForceMode.Acceleration: m_Acceleration += force; break;
				case ForceMode.Impulse: m_VelocityChange += force / m_Mass; break;
				case ForceMode.VelocityChange: m_VelocityChange += force; break;
			}
		}

		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: m_AngularAcceleration += torque / m_Mass; break;
				case ForceMode.Acceleration: m_AngularAcceleration += torque; break;
				case ForceMode.Impulse: m_AngularVelocityChange += torque / m_Mass; break;
				case ForceMode.VelocityChange: m_AngularVelocityChange += torque; break;
			}
		}

		/// Pushes away from position, fading linearly to nothing at radius (radius 0: full force anywhere).
		/// The upwards modifier lowers the centre by that much, lifting the push.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 center = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 delta = transform.position - center;
			float distance = delta.magnitude;
			if (explosionRadius > 0f && distance > explosionRadius) return;
			if (distance < 1E-05f) return;
			float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			AddForce(delta / distance * (explosionForce * scale), mode);
		}

		public void MovePosition(Vector3 position) { transform.position = position; }

		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		/// One fixed step: gravity and gathered forces, drag, then the move.
		internal void Step(float dt)
		{
			m_Velocity += m_VelocityChange + m_Acceleration * dt;
			if (m_UseGravity) m_Velocity += Physics.gravity * dt;
			m_Velocity *= Mathf.Clamp01(1f - m_Drag * dt);

			m_AngularVelocity += m_AngularVelocityChange + m_AngularAcceleration * dt;
			m_AngularVelocity *= Mathf.Clamp01(1f - m_AngularDrag * dt);
			if (m_AngularVelocity.sqrMagnitude > maxAngularVelocity * maxAngularVelocity)
				m_AngularVelocity = m_AngularVelocity.normalized * maxAngularVelocity;

			m_Acceleration = m_VelocityChange = m_AngularAcceleration = m_AngularVelocityChange = Vector3.zero;

			Transform t = transform;
			if (m_Velocity != Vector3.zero) t.position += m_Velocity * dt;
			float speed = m_AngularVelocity.magnitude;
			if (speed > 0f) t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, m_AngularVelocity) * t.rotation;
		}
	}
}
