using System.Linq;
using System.Reflection;
using LordaraLib.UI;
using MessagePack;
using TestPlugins.DesertWars.Protobuff;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Match
{
	/// <summary>A match as the player plays it: the main menu's Play, the battle scene, the Photon and match server stand-ins.</summary>
	public abstract class MatchTest : GameTest
	{
		/// <summary>
		/// From the main menu's Play into a started match of that mode (Play picks grab points; the mode is set before the
		/// scene loads, as the tutorial's end sets team deathmatch).
		/// </summary>
		protected void StartMatch(GameMode mode = GameMode.TeamDeathmatch)
		{
			StartInMenu();
			Play(mode);
		}

		/// <summary>The main menu's Play, then the match of that mode until it has started.</summary>
		protected void Play(GameMode mode = GameMode.TeamDeathmatch)
		{
			Gui.Get<MainMenuScreen>().Play();
			GameModePicker.GameMode = mode;
			Assert.True(Run(() => GameModePicker.instance != null && Mode.MatchStarted && CarScript.Player != null, 60f));
			Frames(2);
		}

		protected static GameModeBase Mode { get { return GameModePicker.instance.GameModeObject; } }

		protected static HUD Hud { get { return Gui.Get<HUD>(); } }

		protected static CarScript Me { get { return CarScript.Player; } }

		/// <summary>An enemy car that takes damage plainly (no invincibility, armour or barrier ability).</summary>
		protected static CarScript Enemy
		{
			get
			{
				return CarScript.PlayersList.First(c => c.Team != Me.Team && !c.currentEffects.Any(e =>
					e.type == EffectType.Invincibility || e.type == EffectType.Armor || e.type == EffectType.Barrier));
			}
		}

		/// <summary>A message from the match server, as the room's event reaches this client.</summary>
		protected static void Server(DesertWarsServerMessage message)
		{
			PhotonNetwork.OnEventCall(102, MessagePackSerializer.Serialize(message), 0);
		}

		/// <summary>The server's scoreboard with these players (unit id, team, kills), the rest of the room gone.</summary>
		protected static ScoreboardState Scoreboard(params ScoreboardPlayerState[] players)
		{
			var state = new ScoreboardState { Players = players.ToList() };
			Server(new DesertWarsServerMessage { ScoreboardState = state });
			return state;
		}

		protected static ScoreboardPlayerState Unit(int id, Team team, int kills = 0, int deaths = 0)
		{
			return new ScoreboardPlayerState { UnitId = id, Team = team, Kills = kills, Deaths = deaths };
		}

		/// <summary>A module's state, as a saved profile would bring it.</summary>
		protected static T State<T>(object module)
		{
			return (T)module.GetType().BaseType.GetProperty("State", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(module);
		}

		protected static void PressBoxButton()
		{
			Part<Button>(Gui.TopDialog, "_buttonA").onClick.Invoke();
		}

		protected void NoErrors() { Assert.True(Errors.Count == 0, string.Join("\n", Errors)); }

		protected bool InMenu() { return Run(() => Gui.TopScreen is MainMenuScreen && !Gui.IsLoading, 30f); }
	}
}
