using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class RateGameState
	{
		public bool Never;
		/// <summary>The number of played matches from which the offer is shown.</summary>
		public int OfferAtMatches;
	}
}
