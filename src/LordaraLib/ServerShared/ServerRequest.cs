using MessagePack;
using S;

namespace LordaraLib.ServerShared
{
	/// <summary>The body of every request to the profile server: whose it is and the request.</summary>
	[MessagePackObject(true)]
	public class ServerRequest
	{
		public string PlayerId;
		public Request Request;
	}
}
