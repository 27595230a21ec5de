// Part of the Unity engine stand-in: UnityEngine.TextMesh, TextAnchor and TextAlignment (the text is held and measured as a box).
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight,
		MiddleLeft, MiddleCenter, MiddleRight,
		LowerLeft, LowerCenter, LowerRight
	}

	public enum TextAlignment
	{
		Left, Center, Right
	}

	public sealed class TextMesh : Component
	{
		string m_Text = "";
		Color m_Color = Color.white;
		TextAnchor m_Anchor = TextAnchor.UpperLeft;
		float m_CharacterSize = 1f;

		public string text { get { return m_Text; } set { m_Text = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		/// Which point of the text box sits at the object's position.
		public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
		public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }

		/// The text's box in local space: a line is 1.6 x characterSize high and a character 0.55 of
		/// that wide, placed by the anchor.
		internal Bounds LocalBounds()
		{
			string[] lines = (m_Text ?? "").Replace("\r", "").Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
			float lineHeight = 1.6f * m_CharacterSize;
			float width = longest * lineHeight * 0.55f;
			float height = lines.Length * lineHeight;
			int column = (int)m_Anchor % 3, row = (int)m_Anchor / 3;
			float left = column == 0 ? 0f : column == 1 ? -width / 2f : -width;
			float top = row == 0 ? 0f : row == 1 ? height / 2f : height;
			return new Bounds(new Vector3(left + width / 2f, top - height / 2f, 0f), new Vector3(width, height, 0f));
		}
	}
}
