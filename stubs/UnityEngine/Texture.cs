// Stand-in for UnityEngine.Texture (Unity engine): the size and sampling settings of a texture; no pixels are drawn.
namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		FilterMode m_FilterMode = FilterMode.Bilinear;

		protected Texture() { }

		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
		public FilterMode filterMode { get { return m_FilterMode; } set { m_FilterMode = value; } }
	}
}
