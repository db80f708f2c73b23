/*
 * Carries the single string Promo, serialized under the key "Promo".
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class UsePromo
	{
		public string Promo;
	}
}
