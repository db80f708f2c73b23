/*
 * An empty component implementing the chests game interface; it adds no members.
 */
using LordaraLib.Chests;
using UnityEngine;

namespace DesertWars
{
	public class ChestsDesertWarsAdapter : MonoBehaviour, IChestsConcreteGameInterface
	{
	}
}
