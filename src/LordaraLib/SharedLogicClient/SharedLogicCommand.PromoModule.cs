/*
 * Sends a promo code together with its function and parameter strings as an S.PromoModule_UsePromo
 * command, discarding the result.
 */
namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class PromoModule
		{
			public static void UsePromo(string code, string function, string parameter)
			{
				CommandProcessor.Process<object, S.PromoModule_UsePromo>(new S.PromoModule_UsePromo { code = code, function = function, parameter = parameter });
			}
		}
	}
}
