using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class OfferState
	{
		public string OfferId;
		/// <summary>Ticks: when the offer was started.</summary>
		public long StartTime;
		public bool Bought;
	}
}
