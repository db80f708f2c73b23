/*
 * Moves the garage camera between preset poses and lets the player spin the rig around the car by
 * dragging. Awake publishes the static instance, caches the child camera and its starting local
 * pose, and places the rig on the object tagged "CarSlot". Each public positioning method stops
 * any running move and starts SetCameraTransform. That coroutine eases the camera's local position
 * and rotation toward a car preset, a weapon-slot offset or the default pose. Update turns
 * horizontal drag into a yaw speed that decays over time, and vertical drag into a clamped pitch
 * value. All of this motion is reset while the camera is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One camera pose for a car type; the rotation is in Euler degrees and both values are local to
/// the camera's parent.
/// </summary>
[Serializable]
public class CameraCarPreset
{
    public CarType carType;
    public Vector3 cameraPosition;
    public Vector3 cameraRotation;
}

public class GarageCameraController : MonoBehaviour
{
    public static GarageCameraController instance;

    [SerializeField]
    private List<CameraCarPreset> carPresets;

    [SerializeField]
    private List<CameraCarPreset> weaponPresets;

    [SerializeField]
    private Vector3 weaponCameraOffset;

    [SerializeField]
    private Vector3 weaponCameraRotation;

    [SerializeField]
    private float _sensivityX = 0.2f;
    [SerializeField]
    private float _sensivityY = 0.1f;
    [SerializeField]
    private float _minDeltaAngleY = -15f;
    [SerializeField]
    private float _maxDeltaAngleY = 25f;

    /// <summary>
    /// _freeDecceleration applies after the button is released and _holdDecceleration while it is
    /// held, so a held pointer brakes the spin much harder.
    /// </summary>
    [SerializeField]
    private float _freeDecceleration = 90f;
    [SerializeField]
    private float _holdDecceleration = 500f;
    [SerializeField]
    private float _decelerationSpeedMultipler = 0.06f;

    [SerializeField]
    private float _maxAcceleration = 360000;
    [SerializeField]
    private float _maxSpeed = 1080;
    private float _previewRotationSpeed = 10f;

    private Transform CarSlot;

    private Vector3 defaultCameraPosition;
    private Vector3 defaultCameraRotation;

    private float _speedX;
    private float _accelerateX;

    /// <summary>
    /// _angleX collects vertical drag and stays within [_minDeltaAngleY, _maxDeltaAngleY]. _angleY
    /// is the total yaw in degrees applied to the rig.
    /// </summary>
    private float _angleX;
    private float _angleY;

    private Camera _camera;

    [SerializeField]
    private Vector3 previewCameraPosition;
    [SerializeField]
    private Vector3 previewCameraRotation;

    private Transform lastWeaponSlot;

    private void Awake()
    {
        instance = this;
        _camera = GetComponentInChildren<Camera>();
        defaultCameraPosition = _camera.transform.localPosition;
        defaultCameraRotation = _camera.transform.localRotation.eulerAngles;
        // Throws if no object carries the "CarSlot" tag.
        CarSlot = GameObject.FindGameObjectWithTag("CarSlot").transform;
        transform.position = CarSlot.position;
    }

    public void SetCarSelectionPreset(CarType carType)
    {
        // Only one move may run at a time; two SetCameraTransform coroutines would pull the camera
        // toward different targets.
        StopAllCoroutines();

        for (int i = 0; i < carPresets.Count; i++)
        {
            if (carType == carPresets[i].carType)
            {
                StartCoroutine(SetCameraTransform(carPresets[i].cameraPosition, carPresets[i].cameraRotation));
                return;
            }
        }

        // Falls back to the first preset when no car type matches; this throws if the list is
        // empty.
        StartCoroutine(SetCameraTransform(carPresets[0].cameraPosition, carPresets[0].cameraRotation));
    }

    public void SetWeaponSelectionCam(Transform weaponSlot)
    {
        StopAllCoroutines();

        // The slot's world position is converted into the rig's local space, so the offset stays
        // valid however the rig is rotated.
        Vector3 slotRelativePos = transform.InverseTransformPoint(weaponSlot.position);

        lastWeaponSlot = weaponSlot;

        Vector3 finalPos = slotRelativePos + weaponCameraOffset;
        StartCoroutine(SetCameraTransform(finalPos, weaponCameraRotation));
    }

    [ContextMenu("Add car camera position")]
    private void AddCarCamPosition()
    {
        carPresets.Add(new CameraCarPreset()
        {
            cameraPosition = _camera.transform.localPosition,
            cameraRotation = _camera.transform.localRotation.eulerAngles
        });
    }

    [ContextMenu("Add weapon camera position")]
    private void AddWeaponCamPosition()
    {
        // This is the inverse of SetWeaponSelectionCam's sum, giving offset = camera position
        // minus slot position. It needs SetWeaponSelectionCam to have run first so that
        // lastWeaponSlot is set.
        weaponCameraOffset = _camera.transform.localPosition - transform.InverseTransformPoint(lastWeaponSlot.position);
    }

    private IEnumerator SetCameraTransform(Vector3 pos, Vector3 rot)
    {
        Quaternion targetRot = Quaternion.Euler(rot);

        // The loop stops only on position, within 0.01 units, so rotation may end slightly short
        // of its target. Each frame covers deltaTime*4 of the remaining gap: about 6.7% at 60 fps.
        while ((_camera.transform.localPosition - pos).magnitude > 0.01f)
        {
            _camera.transform.localPosition = Vector3.Lerp(_camera.transform.localPosition, pos, Time.deltaTime * 4f);
            _camera.transform.localRotation = Quaternion.Lerp(_camera.transform.localRotation, targetRot, Time.deltaTime * 4f);
            yield return null;
        }
    }

    public void ResetPosition()
    {
        StopAllCoroutines();
        StartCoroutine(SetCameraTransform(defaultCameraPosition, defaultCameraRotation));
    }

    private Vector2 lastPosition;
    private float deceleration;
    private bool dragging;

    private void Update()
    {
        // While the camera is off, all drag and momentum state is cleared and the rig is
        // unrotated, so the next view starts facing forward.
        if (_camera.enabled == false)
        {
            _speedX = 0;
            _accelerateX = 0;
            _angleX = 0;
            _angleY = 0;
            transform.localRotation = Quaternion.identity;
            return;
        }

        // Input is ignored during multi-touch or over UI, but existing momentum below still plays
        // out.
        if (Input.touchCount < 2 && (EventSystem.current == null || !EventSystem.current.IsPointerOverGameObject()))
        {
            if (Input.GetMouseButtonUp(0))
            {
                deceleration = _freeDecceleration;
                dragging = false;
            }

            if (Input.GetMouseButtonDown(0))
            {
                lastPosition = Input.mousePosition;
                deceleration = _holdDecceleration;
                dragging = true;
            }

            if (dragging && Input.GetMouseButton(0))
            {
                var position = (Vector2)Input.mousePosition;
                var deltaPosition = lastPosition - position;

                // A pointer held still keeps its last speed, which then decays at the hold rate.
                if (Math.Abs(deltaPosition.x) > 0)
                {
                    // Gives degrees per second. Dragging 10 px left in 0.02 s at sensitivity 0.2
                    // makes deltaPosition.x = 10 and speed -10*0.2/0.02 = -100.
                    _speedX = (-deltaPosition.x * _sensivityX) / Time.unscaledDeltaTime;
                }
    
                _angleX += (deltaPosition.y * _sensivityY);

                if (_angleX > _maxDeltaAngleY)
                    _angleX = _maxDeltaAngleY;
                if (_angleX < _minDeltaAngleY)
                    _angleX = _minDeltaAngleY;

                lastPosition = position;
            }
        }

        if (Math.Abs(_speedX) > 0f)
        {
            _angleY += _speedX * Time.unscaledDeltaTime;

            // The rotation is rebuilt from identity each frame, so _angleY acts as absolute yaw
            // rather than piling onto the previous frame.
            transform.localRotation = Quaternion.identity;
        
            transform.RotateAround(transform.position, Vector3.up, _angleY);
            // Braking opposes the speed and grows with its square: the base rate plus
            // (|speed|*multiplier)^2, capped at _maxAcceleration. At speed 100 with the free rate
            // of 90, this is 90 + (100*0.06)^2 = 126 degrees/s².
            _accelerateX = -(Mathf.Sign(_speedX) * Mathf.Min(deceleration + Mathf.Pow(Mathf.Abs(_speedX) * _decelerationSpeedMultipler, 2),_maxAcceleration));
            _speedX += _accelerateX * Time.unscaledDeltaTime;

            _speedX = Mathf.Sign(_speedX) * Mathf.Min(Mathf.Abs(_speedX), _maxSpeed);

            // If the braking step pushed the speed past zero, its sign now matches the braking.
            // The speed is zeroed so the spin stops instead of reversing.
            if (Mathf.Sign(_speedX) == Mathf.Sign(_accelerateX))
            {
                _speedX = 0;
            }
        }
    }
}
