// Part of the Unity engine stand-in: UnityEngine.SphereCollider, a ball of the given radius around the local origin.
namespace UnityEngine
{
	public sealed class SphereCollider : Collider
	{
		float m_Radius = 0.5f;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		/// The radius grows with the largest axis of the world scale.
		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 c = t.position;
				float scale = Mathf.Max((t.TransformPoint(Vector3.right) - c).magnitude,
					Mathf.Max((t.TransformPoint(Vector3.up) - c).magnitude, (t.TransformPoint(Vector3.forward) - c).magnitude));
				float r = m_Radius * scale;
				return new Bounds(c, new Vector3(r, r, r) * 2f);
			}
		}
	}
}
