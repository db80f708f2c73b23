using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class TokenShopState
	{
		public TokenShopSlot[] Slots = new TokenShopSlot[0];
		/// <summary>Ticks: when the shop may be refreshed next.</summary>
		public long NextRefreshTime;
	}
}
