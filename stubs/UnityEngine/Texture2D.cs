// Stand-in for UnityEngine.Texture2D (Unity engine): keeps its size and the pixels set on it.
using System;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		static Texture2D s_White;
		Color[] m_Pixels;

		/// Blank placeholder art, as small as Unity's built-in textures.
		Texture2D() : this(4, 4) { }

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color[width * height];
		}

		public static Texture2D whiteTexture
		{
			get
			{
				if (s_White == null)
				{
					s_White = new Texture2D(4, 4) { name = "UnityWhite" };
					for (int i = 0; i < s_White.m_Pixels.Length; i++) s_White.m_Pixels[i] = Color.white;
				}
				return s_White;
			}
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != m_Pixels.Length)
				throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
			Array.Copy(colors, m_Pixels, colors.Length);
		}

		/// Uploads the pixels to the GPU; there is none here.
		public void Apply() { }
	}
}
