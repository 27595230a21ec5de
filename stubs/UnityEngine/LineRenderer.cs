// Part of the Unity engine stand-in: UnityEngine.LineRenderer (the points are held, nothing is drawn).
namespace UnityEngine
{
	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];
		bool m_UseWorldSpace = true;

		public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref m_Positions, Mathf.Max(count, 0));
		}

		/// A point past the vertex count is ignored.
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < m_Positions.Length) m_Positions[index] = position;
		}
	}
}
