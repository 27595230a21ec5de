// Part of the Unity engine stand-in: UnityEngine.Plane, a unit normal and the distance from the origin.
namespace UnityEngine
{
	public struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;

		/// The plane through inPoint facing inNormal; a point p is in front when Dot(normal, p) + distance > 0.
		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = inNormal.normalized;
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		public Vector3 normal { get { return m_Normal; } }
		public float distance { get { return m_Distance; } }
	}
}
