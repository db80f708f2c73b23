/*
 * A collectible crate that is picked up over the network and later dropped back into the world.
 * When a locally owned car touches the trigger, a PunPickup RPC goes to all clients through the
 * server; each client then hides the model, plays effects and disables the object 1.5 seconds
 * later. On the master client, Drop sends a PunRespawn RPC that reactivates the crate at a given
 * position and pushes its rigidbody. Static sets track enabled and disabled crates as OnEnable,
 * OnDisable and OnDestroy run, and multikill crates fade a light that is tinted by the team that
 * took them.
 */
using DarkTonic.MasterAudio;
using DesertWars;
using AlteDex;
using Photon;
using LordaraLib.QualitySwitcher;
using LordaraLib.SharedLogic.Modules;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class PickupItem : Photon.MonoBehaviour, IPunObservable
{
    [Dependency]
    private BattleResultsCollector _battleResultsCollector;
    [Dependency]
    private ScoreboardStateHolder _scoreboardStateHolder;
    [Dependency]
    private PhotonServerInterface _photonServerInterface;
    [Dependency]
    private QualitySettingsManager _qualitySettingsManager;
    [Dependency]
    private ExperienceModule _expModule;
    public PickableType _pickableType;
    [SerializeField]
    private Transform _pickupEffectPrefab;
    [SerializeField]
    private GameObject _model;
    [SerializeField]
    private GameObject _trigger;

    //Light
    [Header("Light")]
    [SerializeField]
    private ParticleSystem _light;
    [SerializeField]
    private Transform _lightLowQuality;
    [SerializeField]
    private PickableLightRay _lightLowQualityRay;
    [SerializeField]
    private Color _baseColor;
    [SerializeField]
    private Color _pickupColorBlue;
    [SerializeField]
    private Color _pickupColorRed;

    [SerializeField]
    private Gradient _baseGrad;
    [SerializeField]
    private Gradient _blueGrad;
    [SerializeField]
    private Gradient _redGrad;

    private Rigidbody _rigidbody;
    private int maxLightAlpha = 100;

    private float _impulse;
    private float _sideImpulseCoeff;

    /// <summary>
    /// Invoked by Pickup with the crate's spawn point id; the default handler does nothing, and the
    /// field is public so it can be reassigned.
    /// </summary>
    public static Action<int> PickedUp = OnPickedUp;
    /// <summary>
    /// Crates that are currently disabled: OnDisable adds them, and OnEnable, OnDestroy and
    /// PunRespawn remove them. PickupDropOnDestroy searches this set for crates to drop.
    /// </summary>
    public static HashSet<PickupItem> DisabledPickupItems = new HashSet<PickupItem>();
    /// <summary>
    /// Crates that are currently enabled: OnEnable adds them and OnDisable removes them.
    /// </summary>
    public static HashSet<PickupItem> AllPickupItems = new HashSet<PickupItem>();

    [NonSerialized]
    public int spawnPointId;
    /// <summary>
    /// Called by PunRespawn after the crate is reactivated; the default does nothing.
    /// </summary>
    public Action OnDrop = OnDropAction;
    [NonSerialized]
    public bool isPickedUp;

    /// <summary>
    /// Grounded state from the previous Update, used to spot the frame on which the crate lands.
    /// </summary>
    private bool wasGrounded;

    private Team pickedUpTeam;

    /// <summary>
    /// Set when this client sends a pickup request and cleared when its own RPC comes back, so
    /// repeated contacts don't queue more requests in the meantime.
    /// </summary>
    [NonSerialized]
    public bool SentPickup;

    public PickupItem()
    {
        // Set in code, not in the inspector: an upward impulse of 1000 and a side factor of 0.33,
        // which gives Drop a base side impulse of 330.
        _impulse = 1000;
        _sideImpulseCoeff = 0.33f;
    }

    public int? OwnerId
    {
        get
        {
            // Returns the unit id of the first scoreboard player whose item list holds this
            // crate's view id, or null if none does.
            var plr = _scoreboardStateHolder.State.Players.FirstOrDefault(p => p.Items.Contains(photonView.viewID));
            return plr == null ? (int?)null : plr.UnitId;
        }
    }

    public bool IsGrounded()
    {
        // Counts as resting once speed drops below 0.1, so a crate that is rising or falling is
        // not grounded.
        return _rigidbody.velocity.magnitude < 0.1f;
    }

    public void Update()
    {
        bool grounded = IsGrounded();

        if (_pickableType == PickableType.MULTIKILL)
        {
            if (grounded && !isPickedUp)
            {
                // On the frame the crate lands, the light restarts from invisible with a flat ray,
                // then eases toward 0.8 alpha and full scale.
                if (!wasGrounded)
                {
                    _light.startColor = new Color(1, 1, 1, 0);
                    _lightLowQuality.localScale = new Vector3(1, 0, 1);
                }

                var targetColor = new Color(1, 1, 1, 0.8f);
                // Lerping by deltaTime closes a fraction of the remaining gap each frame, about
                // 1/60 at 60 fps, so the fade slows as it nears the target.
                _light.startColor = Color.Lerp(_light.startColor, targetColor, Time.deltaTime);
                _lightLowQuality.localScale = Vector3.Lerp(_lightLowQuality.localScale, Vector3.one, Time.deltaTime);
            }

            if (isPickedUp)
            {
                // After pickup the particle light fades at twice the rate at which the ray
                // shrinks.
                _light.startColor = Color.Lerp(_light.startColor, new Color(1, 1, 1, 0), Time.deltaTime * 2.0f);
                _lightLowQuality.localScale = Vector3.Lerp(_lightLowQuality.localScale, new Vector3(1, 0, 1), Time.deltaTime);
            }
        }

        wasGrounded = grounded;
    }

    private void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
        _rigidbody = GetComponent<Rigidbody>();

        if (_pickableType == PickableType.MULTIKILL)
        {
            // Only one light is shown: the particle light unless quality is Low, and the scaled
            // ray when it is.
            _light.gameObject.SetActive(_qualitySettingsManager.CurrentQuality != QualityOption.Low);
            _lightLowQuality.gameObject.SetActive(_qualitySettingsManager.CurrentQuality == QualityOption.Low);
        }
    }

    void SetMainLightColor(Gradient grad)
    {
        var colorOverLifetime = _light.colorOverLifetime;
        colorOverLifetime.enabled = true;
        colorOverLifetime.color = grad;
    }

    void OnEnable()
    {
        // Resets pickup state and shows the crate each time it is enabled, because PunRespawn
        // reuses the same object.
        wasGrounded = false;
        isPickedUp = false;

        _trigger.SetActive(true);
        _model.SetActive(true);

        if (_pickableType == PickableType.MULTIKILL)
        {
            _light.startColor = new Color(1, 1, 1, 0);
            _lightLowQuality.localScale = new Vector3(1, 0, 1);

            if (_pickableType == PickableType.MULTIKILL)
            {
                SetMainLightColor(_baseGrad);
                _lightLowQualityRay.SetColor(Color.yellow);
            }
        }

        AllPickupItems.Add(this);

        if (DisabledPickupItems.Contains(this))
            DisabledPickupItems.Remove(this);
    }

    void OnDisable()
    {
        if (AllPickupItems.Contains(this))
            AllPickupItems.Remove(this);

        DisabledPickupItems.Add(this);
    }

    void OnDestroy()
    {
        if (DisabledPickupItems.Contains(this))
            DisabledPickupItems.Remove(this);
    }

    private static void OnPickedUp(int spawnPointId)
    {
    }

    public void OnTriggerEnter(Collider other)
    {
        // Looks up CarScript on the collider's root, so a hit on any child collider of a car
        // reaches this point.
        CarScript collidedScript = other.transform.root.GetComponent<CarScript>();

        // Only the client that owns the car reports the contact, so each pickup is requested once
        // and not by every client.
        if (collidedScript == null || !collidedScript.photonView.isMine)
        {
            return;
        }

        // Contacts with the car's other colliders are ignored; only its damage hit box counts.
        if (other != collidedScript.damageable.hitBox)
        {
            return;
        }

        if (!collidedScript.damageable.isAlive)
        {
            return;
        }
        // When the local experience module marks the player as a noob, a car from another team
        // with a score above 2 can't take the crate.
        if (_expModule.IsNoob && collidedScript.Team != CarScript.PlayerTeam && collidedScript.CurrScore > 2)
        {
            return;
        }

        Pickup(collidedScript.photonView);
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // Only the position is synced: the owner writes it and other clients overwrite their
            // transform with it.
            stream.SendNext(this.gameObject.transform.position);
        }
        else
        {
            this.gameObject.transform.position = (Vector3)stream.ReceiveNext();
        }
    }

    private void Pickup(PhotonView pickuper)
    {
        if (SentPickup)
        {
            return;
        }

        SentPickup = true;

        // AllViaServer routes the RPC through the server to every client, this one included, so
        // each client applies pickups in the same server order.
        photonView.RPC("PunPickup", PhotonTargets.AllViaServer, pickuper.viewID);
        PickedUp(spawnPointId);
    }

    [PunRPC]
    public void PunPickup(int pickuperViewId, PhotonMessageInfo msgInfo)
    {
        // Clears the local guard once this client's own request returns, whether or not it was the
        // one that took the crate.
        if (msgInfo.sender.IsLocal)
        {
            SentPickup = false;
        }

        // RPCs that reach a crate after it has been taken or disabled are ignored.
        if (!this.gameObject.GetActive() || isPickedUp)
        {
            Debug.Log("Ignored PU RPC, cause item is inactive. " + this.gameObject);
            return;
        }

        if (CarScript.Player != null && CarScript.Player.ViewId == pickuperViewId)
        {
            _battleResultsCollector.OnPickup();
        }

        CarScript pickuper = CarScript.GetByViewId(pickuperViewId);
        if (pickuper != null)
        {
            pickuper.OnPickUp(_pickableType);
        }

        // Only the client that owns the picking car reports the pickup to the game server, so the
        // server gets one report.
        if (pickuper != null && pickuper.photonView.isMine)
        {
            var msg = new DesertWarsClientMessage()
            {
                OnPickupItem = new PickupItemEvent()
                {
                    ItemId = photonView.viewID,
                    PickupSpawnpointId = spawnPointId,
                    PlayerPhotonViewId = pickuperViewId,
                    PickableType = _pickableType
                }
            };

            PhotonServerInterface.SendMessageToServer(msg);
        }

        // Multikill crates flash blue when the local player's team takes them and red otherwise.
        if (_pickableType == PickableType.MULTIKILL)
        {
            var src = CarScript.GetByViewId(pickuperViewId);
            if (src != null && src.Team == CarScript.PlayerTeam)
            {
                SetMainLightColor(_blueGrad);
                _lightLowQualityRay.SetColor(Color.blue);
            }
            else
            {
                SetMainLightColor(_redGrad);
                _lightLowQualityRay.SetColor(Color.red);
            }

            _light.startColor = new Color(1, 1, 1, 1);
            _lightLowQuality.localScale = new Vector3(1, 1, 1);
        }

        // Set before the delayed disable, so later pickup RPCs for this crate are rejected by the
        // check above.
        isPickedUp = true;

        PlayPickupSound(transform.position);
        _trigger.SetActive(false);
        _model.SetActive(false);

        F3DPoolManager.Pools["GeneratedPool"].Spawn(_pickupEffectPrefab, transform.position, Quaternion.identity);

        // The handle is kept so that PunRespawn can cancel the pending disable.
        _waitAndDisable = StartCoroutine(WaitAndDisable());
    }

    private static void OnDropAction()
    {

    }

    IEnumerator WaitAndDisable()
    {
        yield return new WaitForSeconds(1.5f);
        _waitAndDisable = null;
        this.gameObject.SetActive(false);
    }

    private Coroutine _waitAndDisable;

    /// <summary>
    /// Only the master client computes the force and broadcasts PunRespawn; on other clients the
    /// call does nothing.
    /// </summary>
    public void Drop(Vector3 newPosition, bool onKill = false, bool randomizeDirection = true, bool useImpulse = true)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // With the constructor values the side impulse is 330 for a kill drop and 660
            // otherwise, and the force used is picked from half of that up to all of it, e.g. 165
            // to 330 on a kill.
            float actualSideImpulse = _impulse * _sideImpulseCoeff;
            if (!onKill)
            {
                actualSideImpulse *= 2;
            }

            int randomAngle = UnityEngine.Random.Range(0, 360);

            float sideImpulseForce = UnityEngine.Random.Range(actualSideImpulse / 2, actualSideImpulse);
            float sideX = 0;
            float sideZ = 0;
            if (randomizeDirection)
            {
                sideX = sideImpulseForce * Mathf.Cos(randomAngle);
                sideZ = sideImpulseForce * Mathf.Sin(randomAngle);
            }

            // With an impulse of 1000 the upward push ranges from 900 to 1100; passing useImpulse
            // as false drops the crate in place with no push.
            var upwardFactor = UnityEngine.Random.Range(.9f, 1.1f);
            Vector3 force = new Vector3(sideX, _impulse * upwardFactor, sideZ);
            if (!useImpulse)
            {
                force = Vector3.zero;
            }

            // In GrabPoints mode the game server is told of the drop by the crate's view id.
            if (GameModePicker.GameMode == GameMode.GrabPoints)
            {
                var msg = new DesertWarsClientMessage()
                {
                    OnDropItem = new PickupItemEvent()
                    {
                        ItemId = photonView.viewID
                    }
                };

                PhotonServerInterface.SendMessageToServer(msg);
            }

            photonView.RPC("PunRespawn", PhotonTargets.AllViaServer, newPosition, force);
        }
    }

    [PunRPC]
    internal void PunRespawn(Vector3 pos, Vector3 impulse)
    {
        // Respawns are skipped when the current game mode forbids dropping items.
        if (GameModePicker.instance != null && GameModePicker.instance.GameModeObject != null && !GameModePicker.instance.GameModeObject.IsDropItemsAllowed)
            return;

        DisabledPickupItems.Remove(this);

        if (gameObject != null)
        {
            gameObject.SetActive(true);
            OnDrop();
        }

        // Stops a pending disable, so a crate picked up less than 1.5 s ago isn't hidden right
        // after it respawns. It is still active, so SetActive ran no OnEnable: it is shown here.
        if (_waitAndDisable != null)
        {
            StopCoroutine(_waitAndDisable);
            _waitAndDisable = null;
            OnEnable();
        }
        // Velocity is zeroed before the impulse, so the launch does not depend on earlier motion.
        gameObject.transform.position = pos;
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.AddForce(impulse, ForceMode.Impulse);
    }

    public void PlayPickupSound(Vector3 pos)
    {
        MasterAudio.PlaySound3DAtVector3("PickUp", transform.position);
    }
}
