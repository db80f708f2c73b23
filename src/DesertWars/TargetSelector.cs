/*
 * Picks and locks an enemy target for one car. UpdateTargets walks all players and keeps enemies
 * that are alive, reachable by an unblocked ray within weapon range (IsVisible) and inside an aim
 * cone or on-screen area (IsCarInFrame). It sorts them with a comparer built for the owner and
 * takes the first. lockValue then rises toward 1 while that target stays first and attackable, or
 * decays and releases it once it drops out. For the main player, Update drives this and also
 * updates the on-screen target markers; other owners are handed to the dispatcher in Start.
 */
using System.Collections.Generic;
using EVP;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DesertWars
{
    public class TargetSelector : MonoBehaviour
    {
        /// <summary>
        /// Player health fraction below which bots with few match wins stop treating the player as
        /// a target in IsCarInFrame.
        /// </summary>
        public const float LowPlayerHealth = 0.25f;

        [Dependency] private CameraStack _cameraStack;
        [Dependency] private Gui _gui;
        [Dependency] private ExperienceModule _expModule;
        [Dependency] private TargetSelectionDispatcher _dispatcher;

        private CarScript _owner;
        private TargetComparer _comp;
        public float lockValue; // 0.0-1.0 for current target
        public CarScript targetCar;
        /// <summary>
        /// Rebuilt on every UpdateTargets call; the capacity of 4 is only an initial size.
        /// </summary>
        private List<CarScript> targetableCars = new List<CarScript>(4);
        /// <summary>
        /// Last ray distance to each checked car, or -1 when the ray was blocked; entries persist
        /// between calls and are never removed here.
        /// </summary>
        public Dictionary<CarScript, float> DistanceToCar = new Dictionary<CarScript, float>();
        /// <summary>
        /// Seconds for a full lock to decay to zero once the target is lost.
        /// </summary>
        private float lockLossTime = 0.4f;

        /// <summary>
        /// Bot stuff
        /// </summary>
        [Header("Bot stuff")]
        public Vector2 viewAngles;
        /// <summary>
        /// True when the current target passed IsCarInFrame this update, and also set true whenever
        /// a new target is taken.
        /// </summary>
        public bool IsTargetCarInFrame;

        public CarScript Owner
        {
            get => _owner;
            set
            {
                // The comparer is rebuilt per owner, so Owner must be assigned before Start and
                // UpdateTargets read it.
                _comp = new TargetComparer(value);
                _owner = value;
            }
        }

        /// <summary>
        /// Exact comparison works because Mathf.Clamp01 pins the value to 1.0 once an increment
        /// overshoots.
        /// </summary>
        public bool TargetLocked => lockValue == 1.0f;

        private void Awake()
        {
            // Fills the [Dependency] fields from the container, before Start uses the dispatcher.
            ContainerHolder.Container.BuildUp(this);
        }

        private void Start()
        {
            // Only non-main-player selectors are registered, since Update returns early for them
            // and does no target work.
            if (!Owner.IsMainPlayer)
                _dispatcher.AddTargetSelector(this);
        }

        private void OnDestroy()
        {
            if (_dispatcher != null)
                _dispatcher.RemoveTargetSelector(this);
        }

        private bool IsTargetTooFarTooShoot(CarScript car)
        {
            float distSqr, delta;
            distSqr = (car.transform.position - transform.position).sqrMagnitude;
            float maxDistSqr = Owner.WeaponController.MaxDistanceToShoot * Owner.WeaponController.MaxDistanceToShoot;
            // Squared distances avoid a square root, and the margin of 5 is added to the squared
            // limit: with a range of 40 the cutoff is 1605, about 40.06 units.
            delta = 5f;
            if (distSqr > maxDistSqr + delta)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Scratch buffer shared by every selector instance; RaycastNonAlloc reports at most 10
        /// hits, so any further hits are not seen.
        /// </summary>
        private static RaycastHit[] raycastHits = new RaycastHit[10];

        /// <summary>
        /// True only when the nearest non-owner collider on the ray from the weapon socket toward
        /// the target's hit box is that hit box.
        /// </summary>
        public bool IsVisible(CarScript car)
        {
            if (car.damageable.hitBox == null || car.IsInvisible || Owner == null)
                return false;// car without hit box, invisible or we destroyed

            if (IsTargetTooFarTooShoot(car))
                return false; // too far away

            Vector3 pos = Owner.WeaponController.CurrentSocket.position;
            Vector3 dir = car.damageable.hitBox.transform.position + car.damageable.hitBox.center - pos;

            // Reset first so that an occluded car does not keep a stale distance.
            DistanceToCar[car] = -1.0f;

            float minDist = float.MaxValue;
            RaycastHit hit = new RaycastHit();
            bool isGoodHitFound = false;
            // The ray reaches 150 units on all layers and ignores trigger colliders.
            int hitsCount = Physics.RaycastNonAlloc(pos, dir, raycastHits, 150f, ~0, QueryTriggerInteraction.Ignore);
            for (int i = 0; i < hitsCount; i++)
            {
                // The owner's own hit box is skipped so it cannot block its own shot.
                if (raycastHits[i].collider == _owner.damageable.hitBox)
                    continue;
                if (raycastHits[i].distance < minDist)
                {
                    minDist = raycastHits[i].distance;
                    hit = raycastHits[i];
                    isGoodHitFound = true;
                }
            }


            // A nearer collider on any other object means the target is occluded.
            if (isGoodHitFound && hit.collider == car.damageable.hitBox)
            {
                DistanceToCar[car] = hit.distance;
                return true;   // found nearest hit collider
            }
            else
                return false;
        }

        /// <summary>
        /// Bots test an angular cone around the owner's forward axis scaled by the weapon angles;
        /// the player tests whether the car projects into the on-screen TargetArea.
        /// </summary>
        private bool IsCarInFrame(CarScript car)
        {
            Vector3 dir;
            float angle;
            float distance;
            float closeness;
            float coneScale;
            Vector3 direction;
            float horAngle;
            float verAngle;
            if (Owner.IsBot)
            {
                dir = car.transform.position - Owner.transform.position;
                
                if (CarScript.Player == car) // Если игрок, то добавим проверку со способностью противника уклоняться и если игрок в опасности
                {
                    if(_expModule.MatchesWon < 4 && CarScript.Player.damageable.Health < LowPlayerHealth) // Если количество матчей выиграно меньше 4 и здоровье игрока досигло LowPlayerHealth то false
                        return false;
                    // -dir points from the player to this bot, so the angle is how far the
                    // player's nose is turned away from the bot.
                    angle = Vector3.Angle(car.transform.forward, -dir); // Если угол линии прицела игрока направлен не на врага, то false
                    if(_expModule.MatchesWon < 6 && angle > 85)
                        return false;
                }

                // Refreshed into the public field on every bot check.
                viewAngles = Owner.WeaponController.GetWeaponAngles();

                // Rejects anything behind the owner before the cone test.
                if (Vector3.Dot(dir, Owner.transform.forward) < 0)
                    return false;

                distance = Vector3.Distance(car.transform.position, Owner.transform.position);

                // Gives 0 at 30 units or more and 1 at 5 or less. At 17.5 units closeness is 0.5,
                // so the cone is twice the weapon angles; at 5 units it is three times.
                closeness = Mathf.InverseLerp(30f, 5f, distance);
                // 30 - 5 и есть дистанция на которой все и происходит
                coneScale = 1.0f + closeness * 2f;

                // In local space x is sideways, y is up and z is forward for the owner, so the two
                // projected angles are yaw and pitch offsets.
                direction = Owner.transform.InverseTransformDirection(dir);

                horAngle = Vector3.Angle(Vector3.forward, new Vector3(direction.x, 0, direction.z));
                verAngle = Vector3.Angle(Vector3.forward, new Vector3(0, direction.y, direction.z));
                // Both limits must hold: beyond 30 units the cone equals the weapon angles, so
                // with (10, 5) a 12-degree yaw offset fails.
                return horAngle < viewAngles.x * coneScale && verAngle < viewAngles.y * coneScale;
            }
            else
            {
                Camera mainCamera = _cameraStack.TopCamera;
                RectTransform rectTransform = TargetArea.instance.transform as RectTransform;
                Vector3 screenPoint = mainCamera.WorldToScreenPoint(car.transform.position);
                // screenPoint.z is depth in front of the camera; requiring z > 0 rejects cars
                // behind it whose projection can still land inside the rectangle.
                return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, screenPoint, _gui.UiCamera) && screenPoint.z > 0;
            }
        }
        
        private void Update()
        {
            // Only the main player's selector is updated from here each frame.
            if (Owner == null || !Owner.damageable.isAlive || !Owner.IsMainPlayer)
                return;
            UpdateTargets();
        }
        
        public void UpdateTargets()
        {
            // The guard is repeated because UpdateTargets is public and can be called from outside
            // Update.
            if (Owner == null || !Owner.damageable.isAlive)
                return;
            
            targetableCars.Clear();
            // Cleared so it stays false unless the current target is found in frame below.
            IsTargetCarInFrame = false;
            
            for (var i = 0; i < CarScript.PlayersList.Count; i++)
            {
                var car = CarScript.PlayersList[i];

                // Teammates are never candidates.
                if (car.Team == Owner.Team)
                    continue;
                    // if car is dead, but markers remain visible, hide them
                if (!car.damageable.isAlive)
                {
                    if (TargetMarker.TargetMarkers.ContainsKey(car))
                        TargetMarker.TargetMarkers[car].SetVisible(false);
                    continue;
                }

                var isVisible = IsVisible(car);
                
                // Markers are driven only for the local player's selector; a visible car's marker
                // shows even when it is outside the aim area.
                if (Owner == CarScript.Player && TargetMarker.TargetMarkers.ContainsKey(car))
                    TargetMarker.TargetMarkers[car].SetVisible(isVisible);
                
                if (!isVisible)
                    continue;

                var isAttackable = IsCarInFrame(car);
                if (car == targetCar)
                    IsTargetCarInFrame = isAttackable;

                if (Owner == CarScript.Player && TargetMarker.TargetMarkers.ContainsKey(car))
                    TargetMarker.TargetMarkers[car].SetLocked(isAttackable);
                
                // Contains keeps a car listed twice in PlayersList from being added twice.
                if (isAttackable && !targetableCars.Contains(car))
                    targetableCars.Add(car);
            }

            // Stays true when there is no target or the target is still a candidate.
            bool isTargetAttackable = true;

            
            if (targetCar != null)
            {
                // A lost target stays in the list so its lock can decay instead of dropping at
                // once. isTargetAttackable false marks the decay path.
                if (!targetableCars.Contains(targetCar)) // target loss
                {
                    targetableCars.Add(targetCar);
                    isTargetAttackable = false;
                }

                if (Owner == CarScript.Player)
                {
                    // Indexes directly, so a marker must exist for targetCar when the owner is the
                    // player. A dead target keeps the marker the loop above hid.
                    TargetMarker.TargetMarkers[targetCar].SetVisible(targetCar.damageable.isAlive);
                    // Lock progress is shown only for weapons with a lock crosshair.
                    if (Owner.WeaponController.WeaponDef.CrosshairType == CrosshairType.Lock)
                        TargetMarker.TargetMarkers[targetCar].SetLockAmount(lockValue);
                }
            }

            // The comparer built from Owner decides which candidate is preferred; index 0 is the
            // pick.
            targetableCars.Sort(_comp);

            // Empty only when there is no current target and no candidate, which leaves the lock
            // state untouched.
            if (targetableCars.Count > 0)
            {
                // A lost target stays selected only while it still sorts first; otherwise the else
                // branch switches to the new first car.
                if (targetCar == targetableCars[0]) // target stays same
                {
                    if (isTargetAttackable)
                    {
                        // Bots lock twice as fast: with a LockTime of 2, the player reaches full
                        // lock in 2 seconds and a bot in 1.
                        if (Owner.IsBot)
                            lockValue = Mathf.Clamp01(lockValue +
                                                  (2f * Time.deltaTime) / Owner.WeaponController.WeaponDef.LockTime);
                        else
                            lockValue = Mathf.Clamp01(lockValue +
                                                  Time.deltaTime / Owner.WeaponController.WeaponDef.LockTime);
                    }
                    else
                    {
                        // A full lock drains in 0.4 seconds; if the target becomes attackable
                        // again first, locking resumes from the partial value.
                        lockValue = Mathf.Clamp01(lockValue - Time.deltaTime / lockLossTime);
                        // The target is released only once decay reaches zero, so the next call
                        // can pick another car.
                        if (targetCar != null && lockValue == 0)
                            targetCar = null;
                    }
                }
                else
                {
                    // Any switch restarts the lock from zero.
                    targetCar = targetableCars[0];
                    lockValue = 0.0f;
                    IsTargetCarInFrame = true;
                }
            }
        }
    }
}
