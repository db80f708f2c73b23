using MessagePack;

namespace LordaraLib.ServerShared
{
	[MessagePackObject(true)]
	public class ServerRequest
	{
	}
}
