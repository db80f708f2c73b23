/*
 * Command with one id string, the same shape as the ads hard-currency command.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class FreeStuffModule_GiveDailyHardToPlayer
	{
		public string id;
	}
}
