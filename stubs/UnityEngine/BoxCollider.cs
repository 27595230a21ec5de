// Part of the Unity engine stand-in: UnityEngine.BoxCollider, a box of the given size around the local origin.
namespace UnityEngine
{
	public sealed class BoxCollider : Collider
	{
		Vector3 m_Size = Vector3.one;

		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 e = m_Size * 0.5f;
				Bounds b = new Bounds(t.TransformPoint(-e), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
					b.Encapsulate(t.TransformPoint(corner));
				}
				return b;
			}
		}
	}
}
