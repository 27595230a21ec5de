// Part of the Unity engine stand-in: UnityEngine.Gizmos (editor drawings; the values are held, nothing is drawn).
namespace UnityEngine
{
	public sealed class Gizmos
	{
		static Color s_Color = Color.white;
		static Matrix4x4 s_Matrix = Matrix4x4.identity;

		public static Color color { get { return s_Color; } set { s_Color = value; } }
		public static Matrix4x4 matrix { get { return s_Matrix; } set { s_Matrix = value; } }

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }

		internal static void ResetState()
		{
			s_Color = Color.white;
			s_Matrix = Matrix4x4.identity;
		}
	}
}
