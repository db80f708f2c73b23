// Stand-in for IPunObservable (Photon PUN classic): a component a PhotonView observes.
public interface IPunObservable
{
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
