/*
 * Command built by SharedLogicCommand.PlayerIdentity.SetPlayerName, holding the playerName string.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class PlayerIdentity_SetPlayerName
	{
		public string playerName;
	}
}
