/*
 * Each frame mirrors the vehicle controller's inputs onto light objects: brake lights are active
 * while brake input is positive, and the rear set while throttle input is negative.
 */
using UnityEngine;
using DesertWars;
using EVP;

namespace DesertWars
{
	public class CarFlaresScript : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] _rearDriveLights;
		[SerializeField]
		private GameObject[] _brakeLights;

		[SerializeField]
		private EVP.VehicleController _vehicleController;

		void Update()
		{
			for(int i=0;i<_brakeLights.Length;i++)
			{
				_brakeLights [i].SetActive (_vehicleController.brakeInput > float.Epsilon);
			}

			for(int i=0;i<_rearDriveLights.Length;i++)
			{
				_rearDriveLights [i].SetActive (_vehicleController.throttleInput < -float.Epsilon);
			}
		}
	}
}
