// Stand-in for Pathfinding.FunnelModifier (A* Pathfinding Project): the funnel simplification setting of an agent.
using UnityEngine;

namespace Pathfinding
{
	public class FunnelModifier : MonoBehaviour
	{
		public bool unwrap = true;
	}
}
