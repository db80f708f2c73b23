using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
	public Team Team;

	/// <summary>
	/// Draws the point in the editor: a yellow sphere for Alpha, blue for any other team, and a
	/// 2-unit line along its forward direction.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Team == Team.Alpha ? Color.yellow : Color.blue;

		Gizmos.DrawSphere(transform.position, .5f);
		Gizmos.DrawLine(transform.position, transform.position + transform.forward * 2);
	}
}
