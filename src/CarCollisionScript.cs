/*
 * Detects hard side impacts on a car and turns them into ram damage plus visual feedback.
 * FixedUpdate keeps the car's velocity from before each physics step, and OnCollisionEnter
 * projects that velocity onto the impact direction to get an impact speed. That speed, scaled by a
 * coefficient computed in Start, becomes damage for a car on another team. For the main player,
 * impacts are rate-limited by a cooldown and, unless quality is Low, also spawn pooled debris, a
 * second effect and camera shake. In debug mode, collisions are recorded for gizmo drawing and can
 * trigger slow motion.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DesertWars;
using AlteDex;
using LordaraLib.QualitySwitcher;
using UnityDI;
using UnityEngine;

public class CarCollisionScript : MonoBehaviour
{
    /// <summary>
    /// Per-car-type overrides for the debris effect; Start picks the first entry whose CarType
    /// matches this car.
    /// </summary>
    public List<CarCollisionEffectPair> Effects;

    /// <summary>
    /// Impacts whose relative speed is at or below this value are ignored entirely.
    /// </summary>
    public float MinRelativeSpeed = 10;

    public Transform _collisionEffect;

    public Transform _collisionEffect2;

    public CarScript _carScript;

    public float Cooldown = 1;
    /// <summary>
    /// Time.time before which OnCollisionEnter is skipped; it is only ever set for the main player,
    /// so other cars are never gated.
    /// </summary>
    private float _cooldownEndTimestamp;

    /// <summary>
    /// Replaced in Start; multiplies the impact speed to give damage.
    /// </summary>
    private float CollisionDamageCoeff = 3;

    private Rigidbody _rigidbody;

    [SerializeField]
    private bool _debugCollisions;

    /// <summary>
    /// Velocity from the latest FixedUpdate. OnCollisionEnter runs after the physics step, when the
    /// rigidbody velocity already includes the collision response, so this earlier value is used
    /// instead.
    /// </summary>
    private Vector3 _carSpeedBeforeCollision;

    [Dependency] private QualitySettingsManager _qualitySettingsManager;

    private List<CollisionHistory> _collisionHistory = new List<CollisionHistory>();

    void Start()
    {
        // Fills the [Dependency] field _qualitySettingsManager, which OnCollisionEnter reads.
        ContainerHolder.Container.BuildUp(this);
        this._rigidbody = GetComponent<Rigidbody>();

        CarCollisionEffectPair effect = Effects.FirstOrDefault(x => x.CarType == _carScript.CarType);
        if (effect != null)
        {
            _collisionEffect = effect.Effect;
        }

        F3DPoolManager.Pools["GeneratedPool"].IncrementItemsCount(_collisionEffect);

        // Damage scales with this car's own hitpoints, e.g. maxHitpoints 400 and RamDamageCoeff
        // 1.5 give 400 / 200 * 1.5 = 3 damage per unit of impact speed.
        CollisionDamageCoeff = _carScript.damageable.maxHitpoints / 200f * 
           _carScript._upgradeDef.RamDamageCoeff
        ;
    }

    private void FixedUpdate()
    {
        _carSpeedBeforeCollision = _rigidbody.velocity;
    }

    private void OnDrawGizmos()
    {
        // Blue, raised 1 unit, is the car's own velocity; green, raised 0.5, is the negated
        // relative velocity; red is the projection used for damage.
        foreach (var history in _collisionHistory)
        {
            Gizmos.DrawCube(history.Point, Vector3.one * 0.2f);
            
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(history.Point + Vector3.up, history.Point + history.RigidbodyVelocity + Vector3.up);
            Gizmos.DrawWireSphere(history.Point + history.RigidbodyVelocity, 0.3f);

            Gizmos.color = Color.green;
            Gizmos.DrawLine(history.Point + Vector3.up * 0.5f, history.Point + history.RelativeVelocity + Vector3.up * 0.5f);
            Gizmos.DrawWireSphere(history.Point + history.RelativeVelocity, 0.4f);

            Gizmos.color = Color.red;
            Gizmos.DrawLine(history.Point, history.Point + history.ProjectedRelativeVelocity);
            Gizmos.DrawWireSphere(history.Point + history.ProjectedRelativeVelocity, 0.4f);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (Time.time < this._cooldownEndTimestamp)
        {
            return;
        }
        Vector3 relativeVelocity = collision.relativeVelocity;

        if (relativeVelocity.magnitude > MinRelativeSpeed)
        {
            // Keeps only contacts whose normal is more than about 45.6 degrees from vertical (cos
            // 0.7), so ground and roof hits are ignored.
            if (Mathf.Abs(Vector3.Dot(collision.contacts[0].normal, Vector3.up)) < 0.7f)
            {
                // The own pre-collision velocity component along the impact direction, so speed
                // the other body contributed is not counted.
                Vector3 projectedVelocity = Vector3.Project(_carSpeedBeforeCollision, -collision.relativeVelocity);
                
                
                
                if (_debugCollisions)
                {
                    _collisionHistory.Add( new CollisionHistory()
                    {
                        Point = collision.contacts[0].point,
                        RigidbodyVelocity = _carSpeedBeforeCollision,
                        RelativeVelocity = -collision.relativeVelocity,
                        ProjectedRelativeVelocity = projectedVelocity
                    });
                }

                // Because projectedVelocity is parallel to -relativeVelocity, dot is +1 or -1, or
                // 0 if the projection is zero. For own velocity (20,0,0) and relativeVelocity
                // (-25,0,0), the projection is (20,0,0), dot is 1 and speed is 20; driving away
                // from the impact gives 0.
                float dot = Vector3.Dot(-collision.relativeVelocity.normalized, projectedVelocity.normalized);
                float speed = Mathf.Max(0, dot * projectedVelocity.magnitude);

                CarScript otherCarScript = null;

                if (collision.rigidbody != null)
                {
                    Damageable damageable = collision.rigidbody.GetComponent<Damageable>();
                    if (damageable != null)
                    {
                        otherCarScript = damageable.GetComponent<CarScript>();
                        if (otherCarScript.Team != _carScript.Team)
                        {
                            // Damage is applied whatever the quality setting and whether or not
                            // this car is the main player.
                            damageable.ApplyDamage(_carScript.ViewId, speed * CollisionDamageCoeff);
                        }
                    }
                }

                if (_carScript.IsMainPlayer)
                {
                    _cooldownEndTimestamp = Time.time + this.Cooldown;

                    // On Low quality, the early return comes after damage and cooldown, so only
                    // effects are skipped.
                    if (_qualitySettingsManager.CurrentQuality == QualityOption.Low)
                    {
                        return;
                    }

                    Vector3 fxPos = collision.contacts[0].point + Vector3.up * 0.2f;
                    float playerSpeed = _carScript._vehicleController.speed;
                    int maxSpeed = 30;
                    // The speed is not clamped here. At speed 15, normalizedSpeed is 0.5, the
                    // camera offset is Lerp(3,10,0.5) = 6.5, and debris burst counts are 12 to 25.
                    // Lerp clamps at 10 above speed 30, but burst counts keep growing.
                    var normalizedSpeed = Mathf.Abs(playerSpeed / maxSpeed);
                    int minHeight = 3;
                    int maxHeight = 10;
                    float cameraHeightOffset = Mathf.Lerp(minHeight, maxHeight, normalizedSpeed);
                    Vector3 aimPoint =
                        _carScript.CameraController.transform.position + Vector3.up * cameraHeightOffset;
                    // Points the effect from the contact toward a spot above the camera, so debris
                    // flies toward the viewer.
                    Quaternion fxRotation = Quaternion.LookRotation(aimPoint - fxPos);

                    SpawnPieces(fxPos, fxRotation, normalizedSpeed);
                    
                    if (otherCarScript != null)
                    {
                        var otherCollisionScript = otherCarScript.GetComponent<CarCollisionScript>();
                        // The other car emits its own debris at the same point, aimed along the
                        // relative velocity.
                        otherCollisionScript.SpawnPieces( fxPos, Quaternion.LookRotation(collision.relativeVelocity.normalized, Vector3.up), normalizedSpeed);

                        if (_debugCollisions)
                        {
                            StartCoroutine(SlowMo());
                        }
                    }

                    F3DPoolManager.Pools["GeneratedPool"].Spawn(_collisionEffect2, fxPos, fxRotation, null);
                    CameraShake.instance.ProcessCollision(collision.relativeVelocity, normalizedSpeed);
                }
            }
        }
    }

    public void SpawnPieces(Vector3 collisionPos, Quaternion rotation, float normalizedSpeed)
    {
        var effect = F3DPoolManager.Pools["GeneratedPool"].Spawn(_collisionEffect, collisionPos, rotation, null);
        if (effect != null)
        {
            
            ParticleSystem particleSystemm = effect.GetComponent<ParticleSystem>();
            ParticleSystem.Burst burst = particleSystemm.emission.GetBurst(0);
            // Burst counts are cast to short; at normalizedSpeed 2 they are 50 and 100.
            burst.minCount = (short)(normalizedSpeed * 25);
            burst.maxCount = (short)(normalizedSpeed * 50);


            particleSystemm.emission.SetBurst(0, burst);
        }
    }
    IEnumerator SlowMo()
    {
        Time.timeScale = 0.2f;
        // Real-time wait, so the 0.2 time scale does not stretch the four seconds.
        yield return new WaitForSecondsRealtime(4f);
        Time.timeScale = 1;
    }
    /// <summary>
    /// One debug snapshot of an impact, drawn by OnDrawGizmos.
    /// </summary>
    private class CollisionHistory
    {
        public Vector3 Point;
        public Vector3 RigidbodyVelocity;
        public Vector3 RelativeVelocity;
        public Vector3 ProjectedRelativeVelocity;
    }
}
