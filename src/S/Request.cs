using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class Request
	{
		public UsePromo UsePromo;
		public SendFeedback SendFeedback;
		public DeleteUserRequest DeleteUserRequest;
	}
}
