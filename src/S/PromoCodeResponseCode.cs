/*
 * Promo result codes. Activated is 0, so it is also the default value.
 */
namespace S
{
	public enum PromoCodeResponseCode
	{
		Activated,
		AlreadyActivated,
		LimitReached,
		NotFounded
	}
}
