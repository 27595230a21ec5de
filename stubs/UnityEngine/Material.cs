// Part of the Unity engine stand-in: UnityEngine.Material and Shader (property values held, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Shader m_Shader;
		int m_RenderQueue = -1;
		Texture m_MainTexture;
		Vector2 m_MainTextureOffset;
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public Material(Shader shader)
		{
			m_Shader = shader;
		}

		/// A copy of the source's shader and values.
		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			m_RenderQueue = source.m_RenderQueue;
			m_MainTexture = source.m_MainTexture;
			m_MainTextureOffset = source.m_MainTextureOffset;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			name = source.name;
		}

		/// -1 until set: the shader's own queue.
		public int renderQueue { get { return m_RenderQueue; } set { m_RenderQueue = value; } }

		/// The "_Color" value.
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }

		public Vector2 mainTextureOffset { get { return m_MainTextureOffset; } set { m_MainTextureOffset = value; } }

		/// White for a colour never set (the usual shader default).
		public Color GetColor(string propertyName)
		{
			Color c;
			return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }

		/// 0 for a value never set.
		public float GetFloat(string propertyName)
		{
			float f;
			return m_Floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
	}

	public sealed class Shader : Object
	{
		Shader(string shaderName) { name = shaderName; }

		/// For the host to make materials: a shader of that name (nothing is compiled).
		public static Shader Find(string name) { return new Shader(name); }
	}
}
