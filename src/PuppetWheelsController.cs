/*
 * Moves the visible wheels of a car to match its wheel colliders, but only above Low quality.
 * Awake injects dependencies and disables the component so Update does not run before Init. Init
 * turns the colliders and the component on only above Low quality. Update then copies each
 * collider's world pose onto its wheel transform every frame.
 */
using EVP;
using LordaraLib.QualitySwitcher;
using UnityDI;
using UnityEngine;

public class PuppetWheelsController : MonoBehaviour
{
	[Dependency]
	private QualitySettingsManager _qualitySettingsManager;

	[SerializeField]
	private VehicleController _vehicleController;

	void Awake()
	{
		ContainerHolder.Container.BuildUp(this);
		enabled = false;
	}

	public void Init()
	{
		for (var i = 0; i < _vehicleController.wheels.Length; i++) {
			var wheel = _vehicleController.wheels[i];
			wheel.wheelCollider.enabled = _qualitySettingsManager.CurrentQuality > QualityOption.Low;
		}
		enabled = _qualitySettingsManager.CurrentQuality > QualityOption.Low;
	}

	private void Update()
	{
		for (var i = 0; i < _vehicleController.wheels.Length; i++) {
			var wheel = _vehicleController.wheels[i];
			Vector3 pos;
			Quaternion quat;
			wheel.wheelCollider.GetWorldPose(out pos, out quat);
			wheel.wheelTransform.position = pos;
			wheel.wheelTransform.rotation = quat;
		}
	}
}
