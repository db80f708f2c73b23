using System;
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class FreeStuffModuleState
	{
		/// <summary>When each kind (FreeStuffModule.CooldownTypes) was last taken daily and by an ad.</summary>
		public DateTime[] DailyClaims = new DateTime[2];
		public DateTime[] AdsClaims = new DateTime[2];
	}
}
