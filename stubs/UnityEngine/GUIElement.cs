// Part of the Unity engine stand-in: UnityEngine.GUIElement, GUIText and GUITexture (values held, nothing drawn).
namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
	}

	public sealed class GUIText : GUIElement
	{
		string m_Text = "";
		TextAnchor m_Anchor = TextAnchor.UpperLeft;
		TextAlignment m_Alignment = TextAlignment.Left;

		public string text { get { return m_Text; } set { m_Text = value; } }
		public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
		public TextAlignment alignment { get { return m_Alignment; } set { m_Alignment = value; } }
	}

	public sealed class GUITexture : GUIElement
	{
		Texture m_Texture;
		Rect m_PixelInset;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public Rect pixelInset { get { return m_PixelInset; } set { m_PixelInset = value; } }
	}
}
