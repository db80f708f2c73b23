using System.Collections.Generic;
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class MoneyModuleState
	{
		public int Ingame;
		public int Real;
		public int ChestCoins;
		/// <summary>Cards held, by car or weapon id.</summary>
		public Dictionary<string, int> Tokens = new Dictionary<string, int>();
	}
}
