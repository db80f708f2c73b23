// Stand-in for UnityEngine.RectTransformUtility (Unity engine UI): whether a screen point falls inside a RectTransform,
// seen through the canvas camera (none for an overlay canvas, whose world units are screen pixels).
namespace UnityEngine
{
	public sealed class RectTransformUtility
	{
		RectTransformUtility() { }

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			var r = rect.rect;
			if (r.width <= 0f || r.height <= 0f) return false;
			var m = rect.localToWorldMatrix;
			var corners = new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax), new Vector2(r.xMax, r.yMin) };
			var screen = new Vector2[4];
			for (int i = 0; i < 4; i++)
			{
				var world = m.MultiplyPoint3x4(corners[i]);
				screen[i] = cam == null ? (Vector2)world : (Vector2)cam.WorldToScreenPoint(world);
			}
			// Inside a convex quad: on the same side of each of its edges.
			bool anyPositive = false, anyNegative = false;
			for (int i = 0; i < 4; i++)
			{
				var a = screen[i];
				var b = screen[(i + 1) % 4];
				float cross = (b.x - a.x) * (screenPoint.y - a.y) - (b.y - a.y) * (screenPoint.x - a.x);
				if (cross > 0f) anyPositive = true;
				if (cross < 0f) anyNegative = true;
			}
			return !(anyPositive && anyNegative);
		}
	}
}
