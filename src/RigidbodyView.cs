using System.Collections;
using System.Collections.Generic;
using DesertWars;
using UnityDI;
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
[RequireComponent(typeof(Rigidbody))]
public class RigidbodyView : Photon.MonoBehaviour
{
	[Dependency]
	private NamesHolderRegistry _namesHolder;

	private CarScript _owner;
	private Rigidbody _rigidbody;
	private bool teleport;

	private Vector3 networkPosition;
	private Quaternion networkRotation;
	private float lag;

	private float lastSync;

	private bool springing;
	private const float SpringMinSpeed = 10f;

	private void Awake()
	{
		ContainerHolder.Container.BuildUp(this);
		_rigidbody = GetComponent<Rigidbody>();
		_owner = GetComponent<CarScript>();
	}

	/// <summary>The car's name comes as its instantiation data [4] (SpawnPoints, the match server's bots).</summary>
	public void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		_namesHolder.RegisterUnit(UnitIdUtils.GetUnitId(photonView.viewID), (string)photonView.instantiationData[4]);
	}

	public void Teleport()
	{
		teleport = true;
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting) {
			stream.SendNext(_rigidbody.position);
			stream.SendNext(_rigidbody.rotation);
			stream.SendNext(_rigidbody.velocity);
			stream.SendNext(_rigidbody.angularVelocity);
			// The teleport flag is sent once and then cleared, so only the next serialized update
			// snaps the remote copy.
			stream.SendNext(teleport);
			teleport = false;
		} else {
			networkPosition = (Vector3) stream.ReceiveNext();
			networkRotation = (Quaternion) stream.ReceiveNext();
			_rigidbody.velocity = (Vector3) stream.ReceiveNext();
			_rigidbody.angularVelocity = (Vector3) stream.ReceiveNext();
			// Read order must match the write order above: position, rotation, velocity, angular
			// velocity, teleport.
			var teleport = (bool) stream.ReceiveNext();

			// Remote copies stop running their own vehicle physics and gravity while updates
			// arrive; FixedUpdate turns both back on when updates stop.
			if (_owner._vehicleController.enabled) {
				_owner._vehicleController.enabled = false;
				_rigidbody.useGravity = false;
			}

			lastSync = Time.time;

			if (teleport) {
				// move instantly to new position and rotation
				_rigidbody.position = networkPosition;
				_rigidbody.rotation = networkRotation;
			} else {
				// update remote player
				lag = Mathf.Abs((float) (PhotonNetwork.time - info.timestamp));

				var positionDifference = _rigidbody.velocity*lag;

				// A gap over 6 units is closed by a coroutine that also disables the hit box,
				// rather than by the small per-step moves; one already running follows the new
				// network position.
				if (!springing && (_rigidbody.position - networkPosition).magnitude > 6.0f) {
					StartCoroutine(Spring());
				}

				// Extrapolates the target by velocity times lag, for example 10 units/s with 0.1 s
				// lag moves it 1 unit ahead.
				networkPosition += positionDifference;

				// Rotation errors over 15 degrees snap at once instead of being eased.
				if (Quaternion.Angle(_rigidbody.rotation, networkRotation) > 15f) {
					_rigidbody.rotation = networkRotation;
				}

				networkRotation.eulerAngles += _rigidbody.angularVelocity*lag*Mathf.Rad2Deg;
			}
		}
	}

	private IEnumerator Spring()
	{
		springing = true;
		// The hit box stays off while the car slides to its network position and is restored once
		// within 0.5 units.
		_owner.damageable.hitBox.enabled = false;

		while ((_rigidbody.position - networkPosition).magnitude > 0.5f) {
			// Step size follows the current speed, at least SpringMinSpeed.
			_rigidbody.position = Vector3.MoveTowards(_rigidbody.position, networkPosition, Time.deltaTime*Mathf.Max(_rigidbody.velocity.magnitude, SpringMinSpeed));
			_rigidbody.rotation = Quaternion.Lerp(_rigidbody.rotation, networkRotation, Time.deltaTime);
			yield return null;
		}

		_owner.TurnOnColliderSafely();

		springing = false;
	}

	public void FixedUpdate()
	{
		if (!SceneManagerExtensions.IsInMainMenu && !photonView.isMine && !springing) {
			// A rigidbody can be desynced while changing maps, and if the time difference is more than rateOfFire it forces it to become awake all the time and the game lags
			var syncDif = Time.time - lastSync;
			// Updates older than two send intervals count as stale, for example 0.2 s at a send
			// rate of 10 per second.
			float maxSyncTimeDif = 2.0f/PhotonNetwork.sendRateOnSerialize;
			// A lastSync of zero means no update has been received yet, so the car runs its own
			// physics.
			if (lastSync != 0 && syncDif < maxSyncTimeDif) {
				_rigidbody.position = Vector3.MoveTowards(_rigidbody.position, networkPosition, Time.fixedDeltaTime);
				_rigidbody.rotation = Quaternion.RotateTowards(_rigidbody.rotation, networkRotation, Time.fixedDeltaTime*10f);
			} else {
				_owner._vehicleController.enabled = true;
				_rigidbody.useGravity = true;
			}
		}
	}
}
