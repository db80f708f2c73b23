using LordaraLib.SharedLogicBase;
using MessagePack;

namespace S
{
	/// <summary>The commands run since the last batch and the player's state after them, for the server to keep.</summary>
	[MessagePackObject(true)]
	public class ProcessCommandsBatchRequest
	{
		public CommandBatch CommandBatch;
		public UserProfile UserProfile;
	}
}
