// Part of the Unity engine stand-in: UnityEngine.TextAsset, a text file handed to the scripts (the host makes it with its text).
namespace UnityEngine
{
	public class TextAsset : Object
	{
		string m_Text;

		public TextAsset(string text) { m_Text = text ?? ""; }

		public string text { get { return m_Text; } }
	}
}
