/*
 * An empty Unity component; attaching it to an object adds no behaviour.
 */
using UnityEngine;

namespace DesertWars
{
	public class PushNotificationsDispatcher : MonoBehaviour
	{
	}
}
