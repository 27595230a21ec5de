// Part of the Unity engine stand-in: UnityEngine.MeshFilter (the mesh a renderer shows).
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		Mesh m_SharedMesh;

		public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }
	}
}
