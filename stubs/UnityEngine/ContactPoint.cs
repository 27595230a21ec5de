// Part of the Unity engine stand-in: UnityEngine.ContactPoint, where two colliders touch.
namespace UnityEngine
{
	public struct ContactPoint
	{
		internal Vector3 m_Point;
		internal Vector3 m_Normal;

		public Vector3 point { get { return m_Point; } }

		/// Points from the other collider toward the one receiving the message.
		public Vector3 normal { get { return m_Normal; } }
	}
}
