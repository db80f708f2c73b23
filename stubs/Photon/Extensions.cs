// Stand-in for Extensions (Photon PUN classic): the GameObject helpers the scripts call.
using UnityEngine;

public static class Extensions
{
	public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }

	public static bool GetActive(this GameObject target) { return target.activeInHierarchy; }
}
