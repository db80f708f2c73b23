// Stand-in for UnityEngine.Graphics (Unity engine): immediate drawing, which draws nothing here.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void SetRenderTarget(RenderTexture rt) { }
		public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
	}
}
