using System;
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>The player's name (a new player gets "Player" and a number) and the day's reset.</summary>
	public class PlayerIdentity : SharedLogicModule<PlayerIdentityState>
	{
		public readonly ModuleEvent<string> OnPlayerNameChanged = new ModuleEvent<string>();

		public PlayerIdentity()
		{
			RegisterCommand<S.PlayerIdentity_SetPlayerName>(c => SetPlayerName(c.playerName));
		}

		public string PlayerName
		{
			get { return State.PlayerName; }
		}

		/// <summary>Ticks until the day ends (UTC midnight), when the daily free stuff comes back.</summary>
		public long TimeUntilDayEnds
		{
			get
			{
				var now = DateTime.UtcNow;
				return (now.Date.AddDays(1) - now).Ticks;
			}
		}

		private void SetPlayerName(string playerName)
		{
			State.PlayerName = playerName;
			OnPlayerNameChanged.Invoke(playerName);
		}

		protected override void MakeDefaultState()
		{
			State.PlayerName = "Player" + new Random().Next(1000, 10000);
		}
	}
}
