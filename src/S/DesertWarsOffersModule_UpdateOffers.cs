/*
 * Empty DesertWarsOffersModule_UpdateOffers command with no serialized fields.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class DesertWarsOffersModule_UpdateOffers
	{
	}
}
