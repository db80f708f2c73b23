// Stand-in for UnityEngine.ColorUtility (Unity engine maths)
namespace UnityEngine
{
    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color) => Byte(color.r) + Byte(color.g) + Byte(color.b);

        public static string ToHtmlStringRGBA(Color color) => ToHtmlStringRGB(color) + Byte(color.a);

        static string Byte(float channel) => ((int)System.Math.Round(Mathf.Clamp01(channel) * 255f)).ToString("X2");
    }
}
