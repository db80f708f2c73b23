// Stand-in for DisconnectCause (Photon PUN classic).
public enum DisconnectCause
{
	DisconnectByServerLogic = 1043,
}
