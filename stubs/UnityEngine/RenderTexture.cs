// Stand-in for UnityEngine.RenderTexture (Unity engine): a render target's size and format, and the pool of
// temporary ones. Nothing is rendered into it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderTextureFormat { ARGB32 = 0, Default = 7, RG16 = 25 }

	/// Stand-in for UnityEngine.RenderBuffer: the color or depth part of a render texture.
	public struct RenderBuffer
	{
		internal RenderTexture m_Texture;
	}

	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> s_Free = new List<RenderTexture>();

		int m_Depth;
		RenderTextureFormat m_Format;

		RenderTexture() : this(256, 256, 0) { }

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			m_Depth = depth;
			m_Format = format;
		}

		public int depth { get { return m_Depth; } }
		public RenderTextureFormat format { get { return m_Format; } }
		public RenderBuffer colorBuffer { get { return new RenderBuffer { m_Texture = this }; } }
		public RenderBuffer depthBuffer { get { return new RenderBuffer { m_Texture = this }; } }

		/// A released temporary of the same size and format if there is one, else a new one.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			s_Free.RemoveAll(t => t == null);
			int i = s_Free.FindIndex(t => t.m_Width == width && t.m_Height == height && t.m_Depth == depthBuffer && t.m_Format == format);
			if (i < 0) return new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer" };
			var found = s_Free[i];
			s_Free.RemoveAt(i);
			return found;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !s_Free.Contains(temp)) s_Free.Add(temp);
		}
	}
}
