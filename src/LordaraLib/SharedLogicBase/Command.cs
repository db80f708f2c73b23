using MessagePack;

namespace LordaraLib.SharedLogicBase
{
	[MessagePackObject(true)]
	public class Command
	{
	}
}
