// Part of the Unity engine stand-in: UnityEngine.RaycastHit, what a ray or sphere cast met.
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal float m_Distance;

		/// How far along the ray the hit lies.
		public float distance { get { return m_Distance; } }

		/// The hit body's transform, else the collider's (as in Unity).
		public Transform transform
		{
			get
			{
				if (m_Collider == null) return null;
				Rigidbody body = m_Collider.attachedRigidbody;
				return body != null ? body.transform : m_Collider.transform;
			}
		}
	}
}
