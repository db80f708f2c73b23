using MessagePack;

namespace S
{
	/// <summary>A request to the profile server: the one field of its kind is set.</summary>
	[MessagePackObject(true)]
	public class Request
	{
		public UsePromo UsePromo;
		public SendFeedback SendFeedback;
		public DeleteUserRequest DeleteUserRequest;
		public InitRequest InitRequest;
		public ProcessCommandsBatchRequest ProcessCommandsBatchRequest;
	}
}
