/*
 * Each frame, moves this object to the position of CarScript.Player's car when one exists.
 */
using UnityEngine;

namespace DesertWars
{
    public class SimplePlayerFollower : MonoBehaviour
	{
		void Update()
		{
			if (CarScript.Player != null)
			{
				transform.position = CarScript.Player.transform.position;
			}
		}
	}
}
