/*
 * Records recent safe positions of a car and puts the car back on the newest one when ResetCar is
 * called. A once-a-second routine samples the car's position, adds the distance covered to a
 * per-car total or a shared player total, and stores a spot when every wheel is grounded and the
 * bottom checker is clear. At most five spots are kept. After a reset, and in the first seven
 * seconds of game time, sampling neither stores spots nor adds distance.
 */
using System.Collections;
using System.Collections.Generic;
using EVP;
using LordaraLib.Utils;
using UnityEngine;

namespace DesertWars
{
    public class CarRestoreScript : MonoBehaviour
    {
        private const int PositionHistoryLength = 5;

        [SerializeField]
        private Rigidbody _rigidbody;

        private float _resetTimestamp;

        public float TotalDistance;
        /// <summary>
        /// Static, so it is shared by every player-owned car instance.
        /// </summary>
        public static float TotalDistancePlayer;

        private VehicleController _vehicleController;

        private CollisionChecker _colisionChecker;

        private CarScript _owner;

        private bool _isOwnerPlayer;

        private List<Tuple<Vector3, Quaternion>> _positionsHistory = new List<Tuple<Vector3, Quaternion>>(PositionHistoryLength);

        /// <summary>
        /// Strict comparison: a spot exactly 10 units from the last one is not stored.
        /// </summary>
        private int _minDistanceToStorePosition = 10;

        private float _dontStoreAfterResetDelay = 7;

        private Vector3 _lastSample;

        void Start ()
        {
            _vehicleController =GetComponent<VehicleController>();
            _colisionChecker = GetComponentInChildren<CollisionChecker>();
            StartCoroutine(StorePositionsRoutine());
            _owner = GetComponent<CarScript>();
            _isOwnerPlayer = _owner.IsMainPlayer;
            _lastSample = transform.position;
        }

        /// <summary>
        /// Once a second, adds the way since the last sample to the distance totals and stores a
        /// new safe spot more than 10 units from the last stored one.
        /// </summary>
        private IEnumerator StorePositionsRoutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);
                float travelled = Vector3.Distance(transform.position, _lastSample);
                _lastSample = transform.position;
                // _resetTimestamp starts at 0, so storing is also blocked until Time.time reaches
                // 7. The skipped second's distance is lost, because _lastSample was already moved.
                if (StoreHistoryProhibited)
                {
                    continue;
                }
                bool travelledEnoughDist = false;
                // The totals add the way since the last sample; a new spot is stored once the car
                // is far enough from the last stored one.
                if (_positionsHistory.Count > 0)
                {
                    float distance = Vector3.Distance(transform.position, _positionsHistory[_positionsHistory.Count - 1].Item1);
                    // Distance is only counted once at least one spot exists.
                    if (!_isOwnerPlayer)
                    {
                        TotalDistance += travelled;
                    }
                    else
                    {
                        TotalDistancePlayer += travelled;
                    }

                    travelledEnoughDist = distance > _minDistanceToStorePosition;
                }

                if (travelledEnoughDist || _positionsHistory.Count == 0)
                {
                    if (PositionCorrect())
                    {
                        StorePosition(transform.position, transform.rotation);
                    }
                }
            }
        }

        public void StorePosition(Vector3 position, Quaternion rotation)
        {
            _positionsHistory.Add(new Tuple<Vector3, Quaternion>(position, rotation));
            // Adding a sixth entry drops index 0, keeping the newest five in order.
            if (_positionsHistory.Count > PositionHistoryLength)
            {
                _positionsHistory.RemoveAt(0);
            }
        }

        private bool PositionCorrect()
        {
            bool allGrounded = true;
            // Starts true, so a controller with no wheels counts as grounded.
            for (int i = 0; i < _vehicleController.wheelData.Length; i++)
            {
                WheelData wd = _vehicleController.wheelData[i];
                allGrounded = allGrounded && wd.grounded;
            }

            return allGrounded && !_colisionChecker.Bottom.IsTriggered;
        }

        void OnDrawGizmos()
        {
            foreach (var tuple in _positionsHistory)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawSphere(tuple.Item1, 0.5f);
            }
        }

        private Tuple<Vector3, Quaternion> PrevTransform
        {
            get
            {
                if (_positionsHistory.Count == 0)
                {
                    Vector3 euler = this.transform.localEulerAngles;
                    // With no stored spot, the car is reset near where it is: a random offset of
                    // one unit, keeping only its yaw so it lands upright.
                    return  new Tuple<Vector3, Quaternion>( _rigidbody.position + Random.onUnitSphere, Quaternion.Euler(0, euler.y, 0));
                }

                return _positionsHistory[_positionsHistory.Count - 1];
            }
        }

        private float TimeSinceReset
        {
            get { return Time.time - _resetTimestamp; }
        }

        private bool StoreHistoryProhibited
        {
            get { return TimeSinceReset < _dontStoreAfterResetDelay; }
        }

        public void ResetCar()
        {
            _resetTimestamp = Time.time;
            // The entry is read, not removed, so repeated resets return to the same spot until a
            // newer one is stored.
            var prevTrans = PrevTransform;
            // Lifted 1.6 units so the car drops onto the stored spot rather than intersecting the
            // ground.
            _rigidbody.gameObject.transform.position = prevTrans.Item1 + Vector3.up * 1.6f;
            _rigidbody.gameObject.transform.rotation = Quaternion.Euler(prevTrans.Item2.eulerAngles);
            // Velocities are cleared so the car does not carry its momentum into the restored
            // pose.
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
        }
    }
}
