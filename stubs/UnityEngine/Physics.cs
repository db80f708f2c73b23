// Stand-in for UnityEngine.Physics (Unity engine): steps the rigidbodies in the fixed step; detects no contacts, so
// the host raises OnCollision*/OnTrigger* itself and raycasts hit nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		internal static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
		static readonly HashSet<KeyValuePair<Collider, Collider>> s_Ignored = new HashSet<KeyValuePair<Collider, Collider>>();

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		/// Moves every awake body of the loaded scenes by one step.
		public static void Simulate(float step)
		{
			s_Bodies.RemoveAll(b => b.m_Destroyed);
			foreach (var body in s_Bodies.ToArray()) body.Step(step);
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

		public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return 0;
		}
	}
}
