// Stand-in for Unity's Texture and Texture2D: a texture holds its size, settings and pixels; nothing is drawn.
namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public class Texture : Object
	{
		[SerializeField] protected int m_width;
		[SerializeField] protected int m_height;
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;

		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_height = height;
			this.format = format;
			m_pixels = new Color[width * height];
		}

		Color[] Pixels
		{
			get
			{
				if (m_pixels == null || m_pixels.Length != m_width * m_height)
				{
					m_pixels = new Color[m_width * m_height];
				}
				return m_pixels;
			}
		}

		// Coordinates outside the texture wrap or clamp as its wrap mode says.
		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp)
			{
				x = System.Math.Min(System.Math.Max(x, 0), m_width - 1);
				y = System.Math.Min(System.Math.Max(y, 0), m_height - 1);
			}
			else
			{
				x = ((x % m_width) + m_width) % m_width;
				y = ((y % m_height) + m_height) % m_height;
			}
			return y * m_width + x;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_width || y >= m_height)
			{
				return;
			}
			Pixels[y * m_width + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			return m_width == 0 || m_height == 0 ? new Color() : Pixels[Index(x, y)];
		}

		public void SetPixels(Color[] colors)
		{
			System.Array.Copy(colors, Pixels, System.Math.Min(colors.Length, Pixels.Length));
		}

		public Color[] GetPixels()
		{
			return (Color[])Pixels.Clone();
		}

		// Uploading to a GPU is not done here; the pixels already hold the result.
		public void Apply()
		{
		}
	}
}
