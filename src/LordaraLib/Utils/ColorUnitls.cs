using UnityEngine;

namespace LordaraLib.Utils
{
	public static class ColorUnitls
	{
		/// <summary>The colour as "RRGGBB", for rich-text colour tags.</summary>
		public static string ColorToHex(Color color)
		{
			return ColorUtility.ToHtmlStringRGB(color);
		}
	}
}
