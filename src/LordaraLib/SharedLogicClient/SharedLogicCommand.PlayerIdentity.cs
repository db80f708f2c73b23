/*
 * Sends the new player name through CommandProcessor.Process as an S.PlayerIdentity_SetPlayerName
 * command and ignores the result.
 */
namespace LordaraLib.SharedLogicClient
{
	public static partial class SharedLogicCommand
	{
		public static class PlayerIdentity
		{
			public static void SetPlayerName(string playerName)
			{
				CommandProcessor.Process<object, S.PlayerIdentity_SetPlayerName>(new S.PlayerIdentity_SetPlayerName { playerName = playerName });
			}
		}
	}
}
