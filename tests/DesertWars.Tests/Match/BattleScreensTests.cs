/*
 * Checks the battle UI inside a running match. This covers the enemy health bar, the floating
 * damage numbers, the match statistics screen and the respawn screen. Tests move or damage cars
 * directly and push scoreboard states as server messages. They read private UI fields through Part
 * and Text, and step frames or wait on conditions with Run. The respawn screen is also driven by
 * hand through Setup and its countdown calls, apart from any real death.
 */
using System.Linq;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using TestPlugins.DesertWars.Protobuff;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Match
{
	/// <summary>The cars' health bars, the scoreboard screen and the respawn screen of a battle.</summary>
	public class BattleScreensTests : MatchTest
	{
		/// <summary>The server's current scoreboard again, the enemy carrying that many crates.</summary>
		void EnemyCarries(CarScript enemy, int crates)
		{
			// Takes the scoreboard state currently held by the client, so every other row stays as
			// the server last sent it.
			var state = Resolve<ScoreboardStateHolder>().State;
			// Single throws if the enemy has no row or more than one row.
			var unit = state.Players.Single(p => p.UnitId == UnitIdUtils.GetUnitId(enemy.ViewId));
			// Items becomes 1..crates, for example [1, 2, 3] for three crates, and an empty list
			// for zero.
			unit.Items = Enumerable.Range(1, crates).ToList();
			Server(new DesertWarsServerMessage { ScoreboardState = state });
		}

		[Fact]
		public void EnemyHealthBarShowsDistanceCratesAndTheTargetsName()
		{
			StartMatch(GameMode.GrabPoints);
			var enemy = Enemy;
			// The enemy is made kinematic and its controller is turned off, so it stays exactly
			// where it is put and the distance label does not drift.
			enemy.GetComponent<Rigidbody>().isKinematic = true;
			enemy.GetComponent<EVP.VehicleController>().enabled = false;
			enemy.transform.position = Me.transform.position + new Vector3(0, 0, 134.5f);
			var bar = Part<HealthBar>(enemy, "_healthbar");
			// The selector is disabled so that its own choice does not replace the forced target.
			Me.targetSelector.enabled = false;
			Me.targetSelector.targetCar = enemy;
			Frames(40);

			Assert.Equal(Color.red, Part<Image>(bar, "_health").color);
			Assert.Equal("130m", Text(bar, "_distanceLabel"));
			// The name the server's bot was instantiated with.
			Assert.Equal((string)enemy.PhotonView.instantiationData[4], Text(bar, "_targetName"));
			// The crate count goes 3, then 0, then 3 again: the label must clear at zero and come
			// back afterwards, not just show the first value.
			EnemyCarries(enemy, 3);
			Assert.Equal("<sprite name=cubes>3", Text(bar, "_scores"));
			EnemyCarries(enemy, 0);
			Assert.Equal("", Text(bar, "_scores"));
			EnemyCarries(enemy, 3);
			Assert.Equal("<sprite name=cubes>3", Text(bar, "_scores"));
		}

		[Fact]
		public void MyHitShowsAFallingNumberOverTheEnemy()
		{
			StartMatch();
			var enemy = Enemy;
			// 200 hitpoints keep the enemy alive after a hit of 40.
			enemy.damageable.maxHitpoints = enemy.damageable.hitpoints = 200;
			var bar = Part<HealthBar>(enemy, "_healthbar");

			enemy.damageable.ApplyDamage(Me.ViewId, 40);
			// The bar's private pool of number labels; exactly one of them is active after the
			// hit.
			var pool = Part<System.Collections.Generic.List<TextMeshProUGUI>>(bar, "numbersPool");
			Assert.True(Run(() => pool.Any(t => t.gameObject.activeSelf)));
			var number = pool.Single(t => t.gameObject.activeSelf);
			Assert.Equal("40", number.text);
			// A 40-point hit is parented under _highDamageParent.
			Assert.Same(Part<Transform>(bar, "_highDamageParent"), number.transform.parent);
			var start = number.transform.localPosition;
			// After 36 frames the number has faded, grown and moved; 12 more frames return it to
			// the pool as inactive.
			Frames(36);
			Assert.True(number.color.a < 1f && number.transform.localScale.x > 1f);
			Assert.NotEqual(start, number.transform.localPosition);
			Frames(12);
			Assert.False(number.gameObject.activeSelf);

			// The idle pooled texts gone with another bar's parent: the next hit drops them and shows its number.
			foreach (var idle in pool.Where(t => !t.gameObject.activeSelf).ToList())
				Object.Destroy(idle.gameObject);
			// The next hit must skip the destroyed entries and also remove them, since Unity's
			// equality treats destroyed objects as null.
			Frames(1);
			enemy.damageable.ApplyDamage(Me.ViewId, 40);
			Assert.True(Run(() => pool.Any(t => t != null && t.gameObject.activeSelf && t.text == "40")));
			Assert.DoesNotContain(pool, t => t == null);
		}

		[Fact]
		public void ScoreboardScreenListsBothSidesInTheirColours()
		{
			StartMatch();
			// Unit(me, team, 2, 1) gives my row 2 frags and 1 death, as the next asserts read
			// back. Unit 12345 has no car in the scene.
			int me = PhotonNetwork.player.ID;
			var allies = CarScript.PlayersList.Where(c => c.Team == Me.Team && c != Me).Select(c => UnitIdUtils.GetUnitId(c.ViewId));
			var enemies = CarScript.PlayersList.Where(c => c.Team != Me.Team).Select(c => UnitIdUtils.GetUnitId(c.ViewId)).ToList();
			Scoreboard(new[] { Unit(me, Me.Team, 2, 1), Unit(allies.First(), Me.Team) }
				.Concat(new[] { Unit(enemies[0], Team.Beta), Unit(12345, Team.Beta), Unit(enemies[1], Team.Beta) }).ToArray());

			Hud.ShowStats();
			Frames(2);
			var screen = (MatchStatisticScreen)Gui.TopDialog;
			var green = Part<MatchStatisticTeam>(screen, "_greenTeam").Members;
			var red = Part<MatchStatisticTeam>(screen, "_redTeam").Members;
			// The green side has three rows: my row is marked selected, and the third row is
			// waiting for a car.
			Assert.Equal(3, green.Count);
			Assert.Equal(new[] { "2", "1", "0" }, new[] { Text(green[0], "_fragsText"), Text(green[0], "_deathsText"), Text(green[0], "_barrelsText") });
			Assert.True(Part<GameObject>(green[0], "_selected").activeSelf);
			Assert.True(Part<GameObject>(green[2], "_waiting").activeSelf);
			Assert.Contains((string)CarScript.PlayersList.First(c => c.Team != Me.Team).PhotonView.instantiationData[4], red.Select(r => Text(r, "_nicknameText")));
			var carDef = Resolve<DefinitionsContainer>().Defs.CarDefDict[Me._upgradeDef.ItemId];
			// The car name takes the colour of my car definition's rarity.
			Assert.Equal(Resolve<Rarity>().GetRarity(carDef.Rarity).Color, Part<TextMeshProUGUI>(green[0], "_carName").color);
			Assert.All(green, r => Assert.Equal(Color.green, Part<Image>(r, "_teamBand").color));
			Assert.All(red, r => Assert.Equal(Color.red, Part<Image>(r, "_teamBand").color));

			// Shown again, the row still waiting for its car keeps its side's colour.
			Part<Button>(screen, "_continueButton").onClick.Invoke();
			Assert.Null(Gui.TopDialog);
			Gui.Show<MatchStatisticScreen>(GuiScreenType.MatchStatistic);
			Assert.Equal(Color.red, Part<Image>(red[1], "_teamBand").color);
			// The menu button only asks for confirmation here; the battle is not left.
			Part<Button>(screen, "_menuButton").onClick.Invoke();
			Assert.Equal(Loc("exit_battle_confirm"), MessageBox());
		}

		[Fact]
		public void DeathShowsTheRespawnBarUntilTheCarIsBack()
		{
			StartInMenu();
			// Past the first wins, which spare a new player.
			State<ExperienceModuleState>(Resolve<ExperienceModule>()).MatchesWon = 6;
			Play();
			// 1e6 damage is far above any hitpoint or barrier value, so the car dies.
			Me.damageable.ApplyDamage(Enemy.ViewId, 1e6f);
			Assert.True(Run(() => Gui.TopDialog is RespawnScreen));
			var screen = Gui.TopDialog;

			Assert.Equal(Loc("Respawning"), Text(screen, "_text"));
			// The driving controls are hidden while the car respawns.
			Assert.Equal(0f, Part<CanvasGroup>(Hud, "_controlsGroup").alpha);
			Frames(150);
			// Roughly halfway through after 150 frames; the assert compares to one decimal place.
			Assert.Equal(0.5f, Part<Image>(screen, "_progressbar").fillAmount, 1);
			// The second argument is only a failure message holding the text, the visibility and
			// the fill.
			Assert.True(Run(() => Text(screen, "_text") == Loc("Getready")), Text(screen, "_text") + screen.gameObject.activeSelf + Part<Image>(screen, "_progressbar").fillAmount);
			Assert.True(Run(() => !screen.gameObject.activeSelf));
			// The controls come back once the screen hides.
			Assert.Equal(1f, Part<CanvasGroup>(Hud, "_controlsGroup").alpha);
			Assert.True(Run(() => Me.damageable.isAlive));
		}

		[Fact]
		public void PaidRespawnSpendsCrystalsAndCompletesOnce()
		{
			StartMatch();
			int real = Resolve<MoneyModule>().Real;
			// The respawn screen is set up by hand: the callback counts completions, and the last
			// argument shows the paid-respawn button.
			var screen = Gui.Show<RespawnScreen>(GuiScreenType.Dialog, false);
			int completed = 0;
			screen.Setup(Loc("Respawning"), Loc("Getready"), 10f, () => completed++, false, true);
			Assert.True(Part<GameObject>(screen, "_paidRespawnButton").activeSelf);

			// Paying costs one unit of hard money and completes at once; 400 more frames must not
			// complete it a second time through the timer.
			screen.OnPaidRespawnClick();
			Assert.Equal(real - 1, Resolve<MoneyModule>().Real);
			Assert.Equal(1, completed);
			Frames(400);
			Assert.Equal(1, completed);
		}

		[Fact]
		public void WaitingCountdownAndTheSkirmishButton()
		{
			StartMatch();
			var screen = Gui.Show<RespawnScreen>(GuiScreenType.Dialog, false);
			screen.Setup(Loc("WaitingForPlayers"), Loc("Getready"), 15f, () => { }, true);
			// Waiting for opponents with 12 seconds left reads "0:12".
			screen.StartWaitingForOpponents(12);
			Assert.Equal(Loc("TimeUntilMatch") + Loc(": ") + "0:12", Text(screen, "_bigText"));
			var skirmish = Part<Button>(screen, "_skirmishButton");
			Assert.True(skirmish.gameObject.activeSelf);

			screen.BeginStartingMatchCountdown(3);
			var shown = new System.Collections.Generic.List<string>();
			// Only changes of text are recorded over 130 frames, so each countdown step appears
			// once in the list.
			for (int i = 0; i < 130; i++) { var t = Text(screen, "_bigText"); if (shown.LastOrDefault() != t) shown.Add(t); Frames(1); }
			Assert.Equal(new[] { "3", "2", "1", "Go!" }, shown);
			// The skirmish button is hidden once the start countdown begins.
			Assert.False(skirmish.gameObject.activeSelf);

			// The HUD is hidden first, so the click can be seen to bring it back while closing the
			// screen.
			Gui.Hide<HUD>(false);
			skirmish.onClick.Invoke();
			Assert.False(screen.gameObject.activeSelf);
			Assert.True(Hud.gameObject.activeSelf);
		}
	}
}
