/*
 * Draws the player's aiming reticle on a UI canvas and follows the player car's weapon and target
 * lock. Each LateUpdate reads the static player car and does four things in order. It swaps the
 * visible graphic through SetCurrentCrosshair when the weapon's crosshair type changes, and it
 * feeds the lock value to SetLockValue. It then slides the reticle toward the locked target or
 * back to the target area. Last, it shows the out-of-range marker. The lock state is also
 * published to other code through a static flag.
 */
using LordaraLib.UI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class Crosshair : MonoBehaviour
    {
        /// <summary>
        /// Shared by every instance and written only in SetLockValue; it is true only when the
        /// clamped lock value is exactly 1.
        /// </summary>
        public static bool TargetLocked;
        [Header("Crosshairs")]
        public CrosshairType currentCrosshair = CrosshairType.Cross;
        private Transform currentTarget;
        private AlignToWorldObject targetAreaAligner;
        private Vector2 baseOffset;
        public float LockTime = 0.3f;

        [SerializeField]
        private GameObject cross;
        [SerializeField]
        private GameObject box;
        [SerializeField]
        private GameObject melee;
        [SerializeField]
        private GameObject sniperCross;
        [SerializeField]
        private GameObject sniper;
        [SerializeField]
        private GameObject beam;
        [SerializeField]
        private Image beamLock;
        [SerializeField]
        private GameObject cantShoot;

        /// <summary>
        /// Last crosshair type taken from the player's weapon, compared in LateUpdate so the
        /// graphics are rebuilt only when the weapon changes.
        /// </summary>
        private CrosshairType CurrentCrosshairType;

        private RectTransform rectTransform;
        private RectTransform canvasTransform;
        private float currentLockValue;
        private bool wasShooting;


        private void Awake()
        {
            // Starts from the field's default value; LateUpdate replaces it once the player's
            // weapon is known.
            SetCurrentCrosshair(CurrentCrosshairType);
            rectTransform = GetComponent<RectTransform>();
            // The root object's rect serves as the canvas size when viewport coordinates are
            // turned into UI coordinates.
            canvasTransform = transform.root.GetComponent<RectTransform>();
        }

        public void ShootingEnabled(bool enabled)
        {
            if (currentCrosshair != CrosshairType.Cube)
                cantShoot.SetActive(enabled);
        }

        public void SetCurrentCrosshair(CrosshairType type)
        {
            // Every graphic is hidden first so only those of the new type end up active.
            cross.SetActive(false);
            box.SetActive(false);
            melee.SetActive(false);
            sniper.SetActive(false);
            sniperCross.SetActive(false);
            beam.SetActive(false);
            beamLock.gameObject.SetActive(false);

            currentCrosshair = type;

            switch (type)
            {
                case CrosshairType.Cross:
                    cross.SetActive(true);
                    break;
                case CrosshairType.Cube:
                    box.SetActive(true);
                    break;
                case CrosshairType.Melee:
                    melee.SetActive(true);
                    break;
                case CrosshairType.Sniper:
                    sniperCross.SetActive(true);
                    sniper.SetActive(true);
                    break;
                case CrosshairType.Beam:
                    beam.SetActive(true);
                    beamLock.gameObject.SetActive(true);
                    break;
            }
        }
        public void SetLockValue(float value)
        {
            // Clamped so inputs outside 0..1 count as no lock or full lock.
            value = Mathf.Clamp01(value);
            TargetLocked = (value == 1);
            currentLockValue = value;
            switch (currentCrosshair)
            {
                case CrosshairType.Cross:
                    break;
                case CrosshairType.Melee:
                    break;
                case CrosshairType.Beam:
                    beamLock.fillAmount = value;
                    break;
                case CrosshairType.Cube:
                    cantShoot.SetActive(value == 0);
                    box.SetActive(!(value == 0));
                    // Steps the lock into thirds so the box shrinks in jumps: 0.5 becomes
                    // floor(1.51)*0.33 = 0.33, a scale of 1.67, while full lock gives 0.99 and a
                    // scale of 1.01.
                    value = Mathf.Floor(value / 0.33f) * 0.33f;
                    box.transform.localScale = Vector3.one * (2 - value);
                    break;
                case CrosshairType.Sniper:
                    // The sniper ring shrinks smoothly from scale 2 at no lock to 1 at full lock.
                    sniper.SetActive(!(value == 0));
                    sniper.transform.localScale = Vector3.one * (2 - value);
                    break;
                default:
                    break;
            }
        }

        void LateUpdate()
        {
            if (CarScript.Player == null)
                return;

            if (CurrentCrosshairType != CarScript.Player.WeaponController.WeaponDef.CrosshairType)
            {
                CurrentCrosshairType = CarScript.Player.WeaponController.WeaponDef.CrosshairType;
                SetCurrentCrosshair(CurrentCrosshairType);
            }

            var target = CarScript.Player.targetSelector.targetCar;
            // Runs every frame, so the out-of-range marker a cube crosshair sets here is
            // overwritten by the distance check at the end of this method.
            SetLockValue(CarScript.Player.targetSelector.lockValue);
            if (CarScript.Player.targetSelector.IsTargetCarInFrame && target != null)
            {
                Vector3 viewportPos = Camera.main.WorldToViewportPoint(target.damageable.hitBox.transform.position);
                // Viewport coordinates run 0..1, so scaling them by the canvas rect gives canvas
                // units.
                Vector3 uiPos = new Vector3(viewportPos.x * canvasTransform.rect.width, viewportPos.y * canvasTransform.rect.height, 0.0f);
                // The blend factor is lock times 2 and Lerp clamps it, so the reticle sits halfway
                // at lock 0.25 and reaches the target at 0.5.
                rectTransform.localPosition = Vector3.Lerp(TargetArea.instance.transform.localPosition, uiPos, CarScript.Player.targetSelector.lockValue * 2);
            }
            else
            {
                // Without a visible target the reticle eases back to the target area; a factor of
                // deltaTime times 10 closes about a sixth of the gap per frame at 60 fps.
                rectTransform.position = Vector3.Lerp(rectTransform.position, TargetArea.instance.transform.position, Time.deltaTime * 10);
            }


            if (target != null)
            {
                // Straight-line distance between the two cars, compared with the weapon's maximum
                // reach.
                float distance = (CarScript.Player.transform.position - target.transform.position).magnitude;
                float weaponDist = CarScript.Player.WeaponController.GetCurrentWeaponMaxDistance();
                cantShoot.SetActive(distance > weaponDist);
            }
            else
            {
                cantShoot.SetActive(false);
            }
        }
    }
}
