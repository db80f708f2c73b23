/*
 * Career step record holding an Id string and a Claimed flag, each keyed by its name.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class CareerStepState
	{
		public string Id;
		public bool Claimed;
	}
}
