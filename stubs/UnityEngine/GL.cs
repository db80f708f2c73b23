// Stand-in for UnityEngine.GL (Unity engine): low-level drawing, which draws nothing here.
namespace UnityEngine
{
	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }

		/// The projection matrix as the graphics API wants it; the OpenGL convention Unity's matrices use is kept.
		public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
	}
}
