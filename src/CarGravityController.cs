/*
 * Keeps gravity active only on the locally owned copy of a networked car. Remote copies have
 * rigidbody gravity off but remember the requested value.
 */
using Photon;
using UnityEngine;

public class CarGravityController : PunBehaviour
{
    [SerializeField]
    private Rigidbody _rigidbody;

    [SerializeField] 
    private PhotonView _photonView;

    private bool _gravity;

    void Awake()
    {
        _gravity = _rigidbody.useGravity;
    }

    public bool useGravity
    {
        get { return this._gravity;}
        set
        {
            if (_photonView.isMine)
            {
                _rigidbody.useGravity = value;
            }
            else
            {
                // A non-owned copy never simulates gravity, yet _gravity still records the value
                // so it can be reapplied later.
                _rigidbody.useGravity = false;
            }

            this._gravity = value;
        }
    }

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        base.OnMasterClientSwitched(newMasterClient);
        // Re-runs the setter with the stored value so rigidbody gravity matches the current
        // ownership.
        useGravity = _gravity;
    }
}
