using System;
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class UpgradesModuleState
	{
		/// <summary>The running upgrade's def id; empty when none runs.</summary>
		public string UpgradeId;
		public DateTime FinishTime;
	}
}
