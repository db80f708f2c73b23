/*
 * Turns on-screen touch button states into steer, throttle and brake values on a vehicle
 * controller each physics step, and measures how long the player stays idle during a started
 * match. OnEnable finds the controller on the same object if none was assigned, OnDisable zeroes
 * its inputs, and Start fills injected dependencies and caches the owning car.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityDI;

namespace EVP
{
    public class VehicleStandardInput : MonoBehaviour {

        public VehicleController target;

        public bool continuousForwardAndReverse = true;

        public ThrottleAndBrakeInput throttleAndBrakeInput = ThrottleAndBrakeInput.SingleAxis;

        public enum ThrottleAndBrakeInput { SingleAxis=0, SeparateAxes=1 };


		private CarScript              _owner;
		
        // Internal
        bool m_doReset = false;

        private Rigidbody  _rigidbody;

        void Start()
        {
            ContainerHolder.Container.BuildUp(this);
            _rigidbody = GetComponent<Rigidbody>();
			_owner = GetComponent<CarScript>();
        }

        void OnEnable()
        {
            if (target == null) {
                target = GetComponent<VehicleController>();
            }
        }

        void OnDisable()
        {
            target.steerInput = 0f;
            target.throttleInput = 0f;
            target.brakeInput = 0;
        }

        private float _targetSteerInput;

        private float _targetThrottleInput;
        private float _targetBrakeInput;
        public float InactivityTimer;

        void FixedUpdate()
        {
            if (target == null) return;
            _targetSteerInput = 0f;

            // Pressing both Left and Right, or neither, leaves steering at zero; one alone gives
            // -1 or 1.
            if (AxisTouchButton.ButtonStates["Left"] && !AxisTouchButton.ButtonStates["Right"])
            {
                _targetSteerInput = -1;
            }

            if (!AxisTouchButton.ButtonStates["Left"] && AxisTouchButton.ButtonStates["Right"])
            {
                _targetSteerInput = 1;
            }
            
            _targetThrottleInput = AxisTouchButton.ButtonStates["Accelerator"] ? 1 : 0;
            _targetBrakeInput = AxisTouchButton.ButtonStates["Brake"] ? 1 : 0;
            
            target.steerInput = _targetSteerInput;
            target.throttleInput = _targetThrottleInput;
            target.brakeInput = _targetBrakeInput;

            // A pending reset runs once, after the new inputs are applied, and the flag is cleared
            // so it does not repeat.
            if (m_doReset) {
                target.ResetVehicle();
                m_doReset = false;
            }

            bool hasInput = _targetSteerInput != 0f ||
                            _targetThrottleInput != 0f ||
                            _targetBrakeInput != 0f;

            // The timer grows only while no button is pressed, the match has started and the owner
            // is alive; any input, a dead owner or no running match sets it back to zero, so it
            // measures one unbroken idle stretch.
            if (!hasInput && GameModePicker.instance != null && GameModePicker.instance.GameModeObject && GameModePicker.instance.GameModeObject.MatchStarted && _owner.damageable.isAlive)
            {
                InactivityTimer += Time.deltaTime;
            }
            else
            {
                InactivityTimer = 0;
            }
        }
    }
}
