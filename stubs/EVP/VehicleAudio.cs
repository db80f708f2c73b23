// Stand-in for EVP.VehicleAudio (EVP): the vehicle's engine and tire sounds; plays nothing.
using UnityEngine;

namespace EVP
{
	public class VehicleAudio : MonoBehaviour
	{
	}
}
