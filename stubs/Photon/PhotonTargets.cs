// Stand-in for PhotonTargets (Photon PUN classic): who runs an RPC. All runs it at once here; AllViaServer when the
// server relays it back, a later frame.
public enum PhotonTargets
{
	All = 0,
	AllViaServer = 5,
}
