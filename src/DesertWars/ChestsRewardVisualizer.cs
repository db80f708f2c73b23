/*
 * An empty component with no fields or behaviour beyond MonoBehaviour's.
 */
using UnityEngine;

namespace DesertWars
{
	public class ChestsRewardVisualizer : MonoBehaviour
	{
	}
}
