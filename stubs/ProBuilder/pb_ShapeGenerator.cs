// Stand-in for ProBuilder2.Common.pb_ShapeGenerator (ProBuilder 2): builds shapes as new objects.
using System.Collections.Generic;
using UnityEngine;

namespace ProBuilder2.Common
{
	public static class pb_ShapeGenerator
	{
		/// A plane of (widthCuts + 1) x (heightCuts + 1) quads, centred on the origin and facing up. Each quad has its
		/// own four vertices unless smooth, where neighbours share them.
		public static pb_Object PlaneGenerator(float width, float height, int widthCuts, int heightCuts, Axis axis, bool smooth)
		{
			int w = widthCuts + 1, h = heightCuts + 1;
			var vertices = new List<Vector3>();
			var faces = new pb_Face[w * h];
			if (smooth)
				for (int y = 0; y <= h; y++)
					for (int x = 0; x <= w; x++)
						vertices.Add(Point(x, y, w, h, width, height));
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					int[] q;
					if (smooth) q = new[] { y * (w + 1) + x, y * (w + 1) + x + 1, (y + 1) * (w + 1) + x, (y + 1) * (w + 1) + x + 1 };
					else
					{
						q = new[] { vertices.Count, vertices.Count + 1, vertices.Count + 2, vertices.Count + 3 };
						vertices.Add(Point(x, y, w, h, width, height));
						vertices.Add(Point(x + 1, y, w, h, width, height));
						vertices.Add(Point(x, y + 1, w, h, width, height));
						vertices.Add(Point(x + 1, y + 1, w, h, width, height));
					}
					faces[y * w + x] = new pb_Face(new[] { q[0], q[1], q[2], q[1], q[3], q[2] });
				}
			var pb = new GameObject("Plane").AddComponent<pb_Object>();
			pb.SetData(vertices.ToArray(), faces);
			return pb;
		}

		// Grid point (x, y) in the XZ plane: x runs along z, y along x, so the quads' triangles wind facing up.
		static Vector3 Point(int x, int y, int w, int h, float width, float height)
		{
			return new Vector3(y * height / h - height / 2f, 0f, x * width / w - width / 2f);
		}
	}
}
