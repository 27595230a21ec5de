// Part of the Unity engine stand-in: UnityEngine.Resources, answering with what the host registered (Engine.RegisterResource).
namespace UnityEngine
{
	public sealed class Resources
	{
		/// The asset registered under the path, else null.
		public static Object Load(string path)
		{
			Object asset;
			return Engine.s_Resources.TryGetValue(path, out asset) ? asset : null;
		}
	}
}
