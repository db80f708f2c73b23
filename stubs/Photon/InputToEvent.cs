// Stand-in for InputToEvent (Photon PUN classic utility script). The stand-in has no pointer picking: nothing is ever
// pointed at.
using UnityEngine;

public class InputToEvent : MonoBehaviour
{
	public static GameObject goPointedAt { get; private set; }
}
