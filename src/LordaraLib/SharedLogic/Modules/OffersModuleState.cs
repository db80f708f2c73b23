using System.Collections.Generic;
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class OffersModuleState
	{
		/// <summary>Every offer started, in order; the last one is the current one.</summary>
		public List<OfferState> Offers = new List<OfferState>();
	}
}
