/*
 * Carries a PromoCodeResponseCode and three strings, each keyed by its field name.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class UsePromoResponse
	{
		public PromoCodeResponseCode PromoResponseCode;
		public string PromoCode;
		public string Function;
		public string Parameter;
	}
}
