// Stand-in for Unity's Material and Shader: a material holds its shader, colours, textures and numbers; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// A shader name that matches nothing still gives a new Shader in this stub, unlike Unity,
		/// which returns null.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		[SerializeField] Shader m_shader;
		[SerializeField] int m_renderQueue = 2000;
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_floats = new Dictionary<string, float>();
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

		// For the asset reader.
		Material()
		{
		}

		public Material(Shader shader)
		{
			m_shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			m_shader = source.m_shader;
			m_renderQueue = source.m_renderQueue;
			m_colors = new Dictionary<string, Color>(source.Colors);
			m_floats = new Dictionary<string, float>(source.Floats);
			m_textures = new Dictionary<string, Texture>(source.Textures);
		}

		// Built by the asset reader, which may bypass field initialisers.
		Dictionary<string, Color> Colors { get { return m_colors ?? (m_colors = new Dictionary<string, Color>()); } }
		Dictionary<string, float> Floats { get { return m_floats ?? (m_floats = new Dictionary<string, float>()); } }
		Dictionary<string, Texture> Textures { get { return m_textures ?? (m_textures = new Dictionary<string, Texture>()); } }

		public Shader shader { get { return m_shader; } set { m_shader = value; } }
		public int renderQueue { get { return m_renderQueue; } set { m_renderQueue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string propertyName, Color value) { Colors[propertyName] = value; }

		public Color GetColor(string propertyName)
		{
			Color c;
			return Colors.TryGetValue(propertyName, out c) ? c : new Color(1f, 1f, 1f, 1f);
		}

		public void SetFloat(string propertyName, float value) { Floats[propertyName] = value; }

		public float GetFloat(string propertyName)
		{
			float f;
			return Floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public void SetTexture(string propertyName, Texture value) { Textures[propertyName] = value; }

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return Textures.TryGetValue(propertyName, out t) ? t : null;
		}
	}
}
