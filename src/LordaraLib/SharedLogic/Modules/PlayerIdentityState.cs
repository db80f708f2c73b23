/*
 * One player name string, keyed by its member name in MessagePack.
 */
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class PlayerIdentityState
	{
		public string PlayerName;
	}
}
