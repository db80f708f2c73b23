// Stand-in for UnityEngine.Screen (Unity engine): the screen size and dpi the host sets through Engine.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		internal static int s_Width = 1920, s_Height = 1080;
		internal static float s_Dpi = 320f;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static float dpi { get { return s_Dpi; } }
		public static Resolution currentResolution { get { return new Resolution { width = s_Width, height = s_Height }; } }
		public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; }
	}
}
