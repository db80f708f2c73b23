// Stand-in for Seeker (A* Pathfinding Project; global namespace, as in the product): the path requester of an agent.
// Called members: detailedGizmos; StartPath, which plans a plain straight path from start to end (no graph is
// scanned here) and hands it to the callback at once.
using Pathfinding;
using UnityEngine;

public class Seeker : MonoBehaviour
{
	public bool detailedGizmos;

	public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
	{
		var path = new Path();
		path.vectorPath.Add(start);
		path.vectorPath.Add(end);
		if (callback != null)
			callback(path);
		return path;
	}
}
