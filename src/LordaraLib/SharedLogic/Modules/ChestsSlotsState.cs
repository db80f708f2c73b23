using System;
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class ChestsSlotsState
	{
		public ChestSlotInfo[] Slots = new ChestSlotInfo[4];
		/// <summary>When the opening chest (one at a time) started, and the seconds ads took off its time.</summary>
		public DateTime OpeningStartTime;
		public int OpeningReducedSeconds;
		public DateTime AdCooldownEnd;
		/// <summary>Battle crate rolls since the price was reset, and when it resets.</summary>
		public int Rolls;
		public DateTime PriceResetTime;
	}
}
