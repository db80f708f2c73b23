using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class PremiumModuleState
	{
		/// <summary>Ticks: the start and the end of the premium account.</summary>
		public long StartTime;
		public long EndTime;
	}
}
