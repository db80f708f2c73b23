using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class BattleResultsModuleState
	{
		/// <summary>The last battle's result until the results screen cleans it; null after.</summary>
		public S.BattleResult Result;
		/// <summary>The player level the result's revenues were counted at.</summary>
		public int Level;
		public bool PremiumBonusGiven;
		/// <summary>Victories towards the premium crate, 0 to 3.</summary>
		public int PremiumChestStars;
	}
}
