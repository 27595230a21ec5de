// Part of the Unity engine stand-in: UnityEngine.Mesh (vertex data held, bounds kept from the vertices).
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];
		Bounds m_Bounds;

		/// Setting the vertices also sets the bounds around them.
		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set
			{
				m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
				m_Bounds = new Bounds(m_Vertices.Length > 0 ? m_Vertices[0] : Vector3.zero, Vector3.zero);
				foreach (Vector3 v in m_Vertices) m_Bounds.Encapsulate(v);
			}
		}

		public int vertexCount { get { return m_Vertices.Length; } }

		public Vector2[] uv
		{
			get { return (Vector2[])m_Uv.Clone(); }
			set { m_Uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		public Color[] colors
		{
			get { return (Color[])m_Colors.Clone(); }
			set { m_Colors = value != null ? (Color[])value.Clone() : new Color[0]; }
		}

		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set { m_Triangles = value != null ? (int[])value.Clone() : new int[0]; }
		}

		/// The box around the vertices, in the mesh's own space.
		public Bounds bounds { get { return m_Bounds; } }

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_Uv = new Vector2[0];
			m_Colors = new Color[0];
			m_Triangles = new int[0];
			m_Bounds = new Bounds();
		}

		/// Each vertex gets the normalized sum of the normals of the triangles that use it.
		public void RecalculateNormals()
		{
			Vector3[] normals = new Vector3[m_Vertices.Length];
			for (int t = 0; t + 2 < m_Triangles.Length; t += 3)
			{
				int a = m_Triangles[t], b = m_Triangles[t + 1], c = m_Triangles[t + 2];
				if (a >= normals.Length || b >= normals.Length || c >= normals.Length) continue;
				Vector3 n = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				normals[a] += n;
				normals[b] += n;
				normals[c] += n;
			}
			for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
			m_Normals = normals;
		}
	}
}
