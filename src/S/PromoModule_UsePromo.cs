/*
 * Command built by SharedLogicCommand.PromoModule.UsePromo, carrying the code, function and
 * parameter strings.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class PromoModule_UsePromo
	{
		public string code;
		public string function;
		public string parameter;
	}
}
