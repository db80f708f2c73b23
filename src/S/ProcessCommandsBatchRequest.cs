using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class ProcessCommandsBatchRequest
	{
	}
}
