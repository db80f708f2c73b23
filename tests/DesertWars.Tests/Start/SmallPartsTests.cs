/*
 * Checks small standalone parts: the game state machine's transitions, time formatting, the
 * PlayerPrefs wrapper, and a car state's MessagePack round trip. The state machine test feeds
 * events straight to a new GameStateFSM. The other tests start the menu first, so that
 * localization and the modules can be resolved.
 */
using System;
using System.Collections.Generic;
using DesertWars;
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using MessagePack;
using MessagePack.Resolvers;
using UnityEngine;
using Xunit;

namespace DesertWars.Tests.Start
{
	public class SmallPartsTests : GameTest
	{
		[Fact]
		public void TheGameStateMachineFollowsOnlyTheEventsOfItsState()
		{
			var fsm = new GameStateFSM();
			var seen = new List<string>();
			fsm.OnExitState = s => seen.Add("exit " + s);
			fsm.OnEnterState = s => seen.Add("enter " + s);

			// Events the current state does not handle are ignored: the first RaceStarted arrives
			// while Loading, and the second Loaded arrives in the menu, and neither changes
			// anything.
			foreach (var e in new[] { GameStateFSM.FsmEvent.RaceStarted, GameStateFSM.FsmEvent.Loaded, GameStateFSM.FsmEvent.Loaded,
				GameStateFSM.FsmEvent.RaceStarted, GameStateFSM.FsmEvent.RaceEnded, GameStateFSM.FsmEvent.RaceStarted,
				GameStateFSM.FsmEvent.RaceEnded, GameStateFSM.FsmEvent.MatchFinished })
				fsm.ProcessEvent(e);

			Assert.Equal(new[] { "exit Loading", "enter MainMenu", "exit MainMenu", "enter InGame", "exit InGame", "enter PostMatch",
				"exit PostMatch", "enter InGame", "exit InGame", "enter PostMatch", "exit PostMatch", "enter MainMenu" }, seen);
			Assert.Equal(GameStateFSM.FsmState.MainMenu, fsm.state);
		}

		[Fact]
		public void TimesAndPrefsReadAsTheMenusShowThem()
		{
			StartInMenu();
			var loc = Resolve<LocalizationData>();
			// Under an hour reads as m:ss, under a day as hh:mm:ss, and from a day up as days and
			// hours with the minutes dropped.
			Assert.Equal("4:05", new TimeSpan(0, 4, 5).FormatTime(loc).ToString());
			Assert.Equal("01:02:03", new TimeSpan(1, 2, 3).FormatTime(loc).ToString());
			Assert.Equal("1d 3h", new TimeSpan(1, 3, 20, 0).FormatTime(loc).ToString());
			Assert.Equal("7", 7.ToStringFast());

			Assert.False(PlayerPrefsExtended.GetBool("unset"));
			Assert.Equal("", PlayerPrefsExtended.GetString("unset"));
			// A stored int of 2 does not read as true, so GetBool does not treat every non-zero
			// int as true.
			PlayerPrefsExtended.SetInt("flag", 2);
			Assert.False(PlayerPrefsExtended.GetBool("flag"));
			PlayerPrefsExtended.SetBool("flag", true);
			Assert.True(PlayerPrefsExtended.GetBool("flag"));
			// DeleteKey returns whether the key was there: true the first time and false once it
			// is gone.
			Assert.True(PlayerPrefsExtended.DeleteKey("flag"));
			Assert.False(PlayerPrefsExtended.DeleteKey("flag"));
		}

		/// <summary>A car state goes out as SpawnPoints sends it and comes back as CarScript reads it, through the table.</summary>
		[Fact]
		public void TheCarStateGoesThroughTheGeneratedFormatter()
		{
			StartInMenu();
			var car = Resolve<CarsModule>().ActiveCarClone;

			var read = MessagePackSerializer.Deserialize<CarState>(MessagePackSerializer.Serialize(car));

			Assert.Equal(new[] { car.CarId, car.UpgradeId, car.MainWeaponId, car.MainWeaponUpgradeId },
				new[] { read.CarId, read.UpgradeId, read.MainWeaponId, read.MainWeaponUpgradeId });
			// The default resolver returns the generated CarState formatter, and the generated
			// resolver returns none for string.
			Assert.IsType<MessagePack.Formatters.LordaraLib.SharedLogic.Modules.CarStateFormatter>(
				MessagePackSerializer.DefaultOptions.Resolver.GetFormatter<CarState>());
			Assert.Null(GeneratedResolver.Instance.GetFormatter<string>());
		}
	}
}
