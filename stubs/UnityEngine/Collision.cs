// Part of the Unity engine stand-in: UnityEngine.Collision, what OnCollisionEnter is given.
namespace UnityEngine
{
	public class Collision
	{
		internal Collider m_Collider;
		internal ContactPoint[] m_Contacts;

		/// The object of the other collider.
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }

		/// The other collider's body, or null.
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

		public ContactPoint[] contacts { get { return m_Contacts; } }
	}
}
