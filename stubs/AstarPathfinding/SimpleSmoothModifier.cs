// Stand-in for Pathfinding.SimpleSmoothModifier (A* Pathfinding Project): the path smoothing settings of an agent.
using UnityEngine;

namespace Pathfinding
{
	public class SimpleSmoothModifier : MonoBehaviour
	{
		public enum SmoothType { Simple, OffsetSimple }

		public SmoothType smoothType = SmoothType.Simple;
		public float offset = 0.2f;
	}
}
