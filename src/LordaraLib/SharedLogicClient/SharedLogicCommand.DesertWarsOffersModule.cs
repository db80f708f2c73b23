/*
 * One client call that sends an empty UpdateOffers command and drops the result.
 */
namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class DesertWarsOffersModule
		{
			public static void UpdateOffers()
			{
				CommandProcessor.Process<object, S.DesertWarsOffersModule_UpdateOffers>(new S.DesertWarsOffersModule_UpdateOffers());
			}
		}
	}
}
