// Stand-in for Photon.PunBehaviour (Photon PUN classic): the PUN callbacks the scripts override. PhotonNetwork calls
// them, like any other script's methods of those names, on every script of the loaded scenes.
namespace Photon
{
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToMaster() { }
		public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
		public virtual void OnConnectionFail(DisconnectCause cause) { }
		public virtual void OnCreatedRoom() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
		public virtual void OnPhotonInstantiate(PhotonMessageInfo info) { }
	}
}
