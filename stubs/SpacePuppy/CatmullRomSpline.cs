// Stand-in for com.spacepuppy.Geom.CatmullRomSpline (spacepuppy): a Catmull-Rom curve through its control points.
using System.Collections.Generic;
using UnityEngine;

namespace com.spacepuppy.Geom
{
	public class CatmullRomSpline
	{
		const int SamplesPerSegment = 16;
		readonly List<Vector3> m_Points = new List<Vector3>();

		public void AddControlPoint(Vector3 point) { m_Points.Add(point); }

		/// The point at t (0 at the first control point, 1 at the last), each segment between two control points
		/// taking an equal share of t.
		public Vector3 GetPosition(float t)
		{
			if (m_Points.Count == 0) return Vector3.zero;
			if (m_Points.Count == 1) return m_Points[0];
			int segments = m_Points.Count - 1;
			float s = Mathf.Clamp01(t) * segments;
			int i = Mathf.Min((int)s, segments - 1);
			return Segment(i, s - i);
		}

		/// The length of the curve, measured along points sampled on it.
		public float GetArcLength()
		{
			float length = 0f;
			int samples = (m_Points.Count - 1) * SamplesPerSegment;
			for (int n = 1; n <= samples; n++)
				length += Vector3.Distance(GetPosition((n - 1) / (float)samples), GetPosition(n / (float)samples));
			return length;
		}

		// The end points are repeated for the tangents of the first and last segments.
		Vector3 Segment(int i, float t)
		{
			Vector3 p0 = m_Points[Mathf.Max(i - 1, 0)], p1 = m_Points[i], p2 = m_Points[i + 1];
			Vector3 p3 = m_Points[Mathf.Min(i + 2, m_Points.Count - 1)];
			float t2 = t * t, t3 = t2 * t;
			return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
		}
	}
}
