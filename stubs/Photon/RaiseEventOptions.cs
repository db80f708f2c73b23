// Stand-in for RaiseEventOptions and ReceiverGroup (Photon PUN classic): who receives an event PhotonNetwork.RaiseEvent
// sends. TargetActors, when set, replaces Receivers.
public class RaiseEventOptions
{
	public static readonly RaiseEventOptions Default = new RaiseEventOptions();

	public ReceiverGroup Receivers;
	public int[] TargetActors;
}

public enum ReceiverGroup
{
	Others = 0,
	All = 1,
	MasterClient = 2,
}
