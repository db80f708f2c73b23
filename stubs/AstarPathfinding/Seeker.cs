// Stand-in for Seeker (A* Pathfinding Project; global namespace, as in the product): the path requester of an agent.
using UnityEngine;

public class Seeker : MonoBehaviour
{
	public bool detailedGizmos;
}
