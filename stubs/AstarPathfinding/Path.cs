// Stand-in for Pathfinding.Path and Pathfinding.OnPathDelegate (A* Pathfinding Project): a planned path's points
// and its error flag, and the callback that receives it.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);

	public class Path
	{
		public List<Vector3> vectorPath = new List<Vector3>();
		public bool error;
	}
}
