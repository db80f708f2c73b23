/*
 * One offer kind, PackageOffer, value 0, which is also the enum's default.
 */
namespace LordaraLib.SharedLogic.Modules
{
	public enum OfferType
	{
		PackageOffer
	}
}
