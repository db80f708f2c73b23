// Stand-in for PhotonHandler (Photon PUN classic): the hidden script that does PhotonNetwork's work each frame.
// PhotonNetwork creates it on first use (and again if it was destroyed); its destruction (Engine.Reset) ends the
// session as a quitting player's would.
using UnityEngine;

internal sealed class PhotonHandler : MonoBehaviour
{
	void Update() { PhotonNetwork.RunFrame(); }

	void OnDestroy() { PhotonNetwork.OnHandlerDestroyed(this); }
}
