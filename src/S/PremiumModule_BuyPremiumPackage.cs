/*
 * Empty PremiumModule_BuyPremiumPackage command, written as an empty map.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class PremiumModule_BuyPremiumPackage
	{
	}
}
