// Stand-in for UnityEngine.Physics (Unity engine): steps the rigidbodies in the fixed step; a body with gravity comes
// to rest on the top face of a static box collider below it (the ground); detects no contacts, so the host raises
// OnCollision*/OnTrigger* itself; raycasts hit the box colliders (Unity's unit boxes).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		internal static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
		static readonly HashSet<KeyValuePair<Collider, Collider>> s_Ignored = new HashSet<KeyValuePair<Collider, Collider>>();
		static List<BoxCollider> s_Grounds;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		/// Moves every awake body of the loaded scenes by one step.
		public static void Simulate(float step)
		{
			s_Bodies.RemoveAll(b => b.m_Destroyed);
			s_Grounds = null;
			foreach (var body in s_Bodies.ToArray()) body.Step(step);
		}

		/// The ground rule: a body that would go down through the top face of an enabled, non-trigger box collider without
		/// a rigidbody, within the face's bounds, is kept on the face: one that falls onto it stops, one that lies on it
		/// keeps its sideways motion. Nothing else collides.
		internal static void KeepOnGround(Rigidbody body, float fromY)
		{
			if (s_Grounds == null)
				s_Grounds = Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled && !b.isTrigger && b.GetComponentInParent<Rigidbody>() == null).ToList();
			var t = body.transform;
			foreach (var box in s_Grounds)
			{
				var p = box.transform.worldToLocalMatrix.MultiplyPoint3x4(t.position) - box.center;
				float top = box.transform.localToWorldMatrix.MultiplyPoint3x4(box.center + new Vector3(0f, 0.5f, 0f)).y;
				if (Mathf.Abs(p.x) > 0.5f || Mathf.Abs(p.z) > 0.5f || fromY < top || t.position.y >= top) continue;
				t.position = new Vector3(t.position.x, top, t.position.z);
				body.velocity = fromY > top ? Vector3.zero : new Vector3(body.velocity.x, 0f, body.velocity.z);
				return;
			}
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			s_Ignored.RemoveWhere(p => p.Key.m_Destroyed || p.Value.m_Destroyed);
			if (collider1 == null || collider2 == null) return;
			if (ignore) s_Ignored.Add(Pair(collider1, collider2));
			else s_Ignored.Remove(Pair(collider1, collider2));
		}

		public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
		{
			return collider1 != null && collider2 != null && s_Ignored.Contains(Pair(collider1, collider2));
		}

		static KeyValuePair<Collider, Collider> Pair(Collider a, Collider b)
		{
			return a.GetInstanceID() < b.GetInstanceID() ? new KeyValuePair<Collider, Collider>(a, b) : new KeyValuePair<Collider, Collider>(b, a);
		}

		/// The enabled box colliders of the loaded scenes' active objects that the ray meets within maxDistance (triggers
		/// too unless ignored), nearest first, as many as results holds; the layer mask is not applied here.
		public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var hits = new List<RaycastHit>();
			var dir = direction.normalized;
			foreach (BoxCollider box in Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				float distance;
				if (box.enabled && !(box.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
					&& RayMeetsBox(origin, dir, box, out distance) && distance <= maxDistance)
					hits.Add(new RaycastHit { m_Collider = box, m_Distance = distance });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			int count = System.Math.Min(hits.Count, results.Length);
			hits.CopyTo(0, results, 0, count);
			return count;
		}

		/// Slabs of the unit box around the collider's centre, in its transform's space; the ray's parameter stays the
		/// world distance, as the direction is a unit vector.
		static bool RayMeetsBox(Vector3 origin, Vector3 dir, BoxCollider box, out float distance)
		{
			var toLocal = box.transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(origin) - box.center, d = toLocal.MultiplyVector(dir);
			float near = 0f, far = float.MaxValue;
			for (int axis = 0; axis < 3 && near <= far; axis++)
			{
				if (Mathf.Abs(d[axis]) < 1e-8f)
				{
					if (Mathf.Abs(o[axis]) > 0.5f) far = -1f;
					continue;
				}
				float t1 = (-0.5f - o[axis]) / d[axis], t2 = (0.5f - o[axis]) / d[axis];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			distance = near;
			return near <= far;
		}
	}
}
