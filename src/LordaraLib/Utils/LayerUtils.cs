using UnityEngine;

namespace LordaraLib.Utils
{
	public static class LayerUtils
	{
		/// <summary>True when the mask contains the layer.</summary>
		public static bool IsIntersect(LayerMask mask, int layer)
		{
			return (mask.value & (1 << layer)) != 0;
		}
	}
}
