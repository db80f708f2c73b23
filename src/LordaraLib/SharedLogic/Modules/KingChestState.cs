/*
 * A star count and a cooldown end time, keyed by member name in MessagePack.
 */
using System;
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class KingChestState
	{
		public int Stars;
		public DateTime CooldownEnd;
	}
}
