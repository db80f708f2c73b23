/*
 * Checks the battle HUD against the state of the match and of my car. Tests kill or damage cars
 * and push scoreboard states. They set health, ammo, input choice, effects and target selection
 * directly, then read the HUD's private fields after a frame or two. Kill is the shared helper: it
 * applies a huge hit from my car and waits until the victim is dead.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LordaraLib.SharedLogic.Modules;
using TestPlugins.DesertWars.Protobuff;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Match
{
	/// <summary>The battle HUD as the match and the player's car drive it.</summary>
	public class HudTests : MatchTest
	{
		void Kill(CarScript car)
		{
			// 1e6 damage from my car outweighs any hitpoints or barrier.
			car.damageable.ApplyDamage(Me.ViewId, 1e6f);
			// The failure message lists the car type, hitpoints, barrier and active effects, so a
			// car that survives can be diagnosed.
			Assert.True(Run(() => !car.damageable.isAlive), car.CarType + " " + car.damageable.hitpoints + " " + car.damageable.barierPoints + " " + string.Join(",", car.currentEffects.Select(e => e.type)));
		}

		[Fact]
		public void TeamPanelsShowTheCarsTheirKillsAndWhoIsRespawning()
		{
			StartMatch();
			var enemy = Enemy;
			Kill(enemy);

			Assert.All(Hud._playerTeamIcons.Concat(Hud._enemyTeamIcons), i => Assert.StartsWith("hud_car_", i.sprite.name));
			// The enemy's panel slot is found through its unit id in _enemyTeamIds, and that
			// slot's respawn marker must come on.
			int slot = Part<List<int>>(Hud, "_enemyTeamIds").IndexOf(UnitIdUtils.GetUnitId(enemy.ViewId));
			Assert.True(Run(() => Part<GameObject[]>(Hud, "_enemyTeamOnRespawn")[slot].activeSelf));
			// The first panel of my team reads "1" after the kill.
			Assert.Equal("1", Hud._playerTeamCubes[0].text);

			int me = PhotonNetwork.player.ID;
			// Four units on my team go over the three slots and log that error.
			Scoreboard(Unit(me, Me.Team), Unit(999, Me.Team), Unit(998, Me.Team), Unit(997, Me.Team));
			Assert.Contains("Error: _playerTeamIds.Count > 3", Errors);
			// Players whose cars never came leave: the slots still waiting for them end quietly.
			Scoreboard(Unit(me, Me.Team), Unit(12345, Me.Team), Unit(12346, Me.Team));
			Frames(2);
			// Errors from the earlier steps are cleared, so only the shrink to me alone is
			// checked.
			Errors.Clear();
			Scoreboard(Unit(me, Me.Team));
			Frames(2);
			NoErrors();
		}

		[Fact]
		public void KillFeedScorePulseAndWaitingText()
		{
			StartMatch();
			var enemy = Enemy;
			Kill(enemy);
			// Waits until the scoreboard counts the kill as my frag.
			Assert.True(Run(() => Resolve<ScoreboardStateHolder>().GetFrags(PhotonNetwork.player.ID) == 1));
			var row = Part<List<KillFeedRow>>(Part<KillFeed>(Hud, "_killFeed"), "_rows").Single();
			var defs = Resolve<DefinitionsContainer>().Defs.CarDefDict;
			// Each killfeed icon is "killfeed_" plus the Icon of that car's definition.
			Assert.Equal("killfeed_" + defs[Me._upgradeDef.ItemId].Icon, Part<Image>(row, "_killer").sprite.name);
			Assert.Equal("killfeed_" + defs[enemy._upgradeDef.ItemId].Icon, Part<Image>(row, "_victim").sprite.name);

			// Nine frags make the score background pulse. Distinct alpha values are collected over
			// ten frames: more than five are expected, all within 0..1.
			Scoreboard(Unit(PhotonNetwork.player.ID, Me.Team, 9));
			var alphas = new HashSet<float>();
			for (int i = 0; i < 10; i++) { Frames(1); alphas.Add(Part<Image>(Hud, "_playerScoreBackground").color.a); }
			Assert.True(alphas.Count > 5 && alphas.All(a => a >= 0 && a <= 1), string.Join(",", alphas));

			// The skirmish panel opens with the waiting text.
			Hud.SetSkirmishPlayers(2, 6);
			Assert.True(Part<GameObject>(Hud, "_skirmishPanel").activeSelf);
			Assert.Equal(Loc("WaitingForPlayers"), Text(Hud, "_skirmishDescription"));
		}

		[Fact]
		public void MyHealthAndAmmoReachTheHud()
		{
			StartMatch();
			Me.damageable.maxHitpoints = 230;
			Me.damageable.hitpoints = 115;
			Me.WeaponController.ammo = 15;
			Frames(1);

			// With 115 of 230 hitpoints, the health bar's width offset reads -50 and five bars are
			// lit.
			Assert.Equal(-50f, Part<Image>(Hud, "_healthBar").rectTransform.sizeDelta.x, 1);
			Assert.Equal("/ 230", Text(Hud, "_maxHealth"));
			Assert.Equal("115", Text(Hud, "_currentHealth"));
			Assert.Equal(5, Part<GameObject[]>(Hud, "_bars").Count(b => b.activeSelf));
			// 15 of 20 rounds, in tenths rounded up; a full magazine reads full, an empty one empty.
			var ammo = Part<Image>(TargetArea.instance, "_ammo");
			Assert.Equal(0.8f, ammo.fillAmount, 3);
			Me.WeaponController.ammo = 0;
			Frames(1);
			// An empty magazine gives a fill of exactly 0.
			Assert.Equal(0f, ammo.fillAmount);
		}

		[Fact]
		public void TimersCountdownTicksAndTextPulses()
		{
			StartMatch();
			// Warmup of ten seconds; after 31 frames the timer shows 0:09.
			Hud.StartWarmingTimer(10);
			Assert.Equal("0:10", Text(Hud, "_timer"));
			Assert.Equal(Loc("TimeUntilMatch") + Loc(" ") + "0:10", Text(Hud, "_bigText"));
			Frames(31);
			Assert.Equal("0:09", Text(Hud, "_timer"));

			// Passing true pulses the countdown text in my team's material; it swells above 1.2
			// and is back at 1 after ten more frames.
			Hud.SetCountdownTick("3", true);
			Frames(1);
			var label = Part<TextMeshProUGUI>(Hud, "_countdownText");
			Assert.True(label.transform.localScale.x > 1.2f);
			Assert.Same(Part<Material>(Hud, "_myTeamMaterial"), label.fontSharedMaterial);
			Frames(10);
			Assert.Equal(1f, label.transform.localScale.x, 3);

			// A new text stops the previous pulse.
			Hud.SetBigText("a");
			// The first pulse is kept, so that it can be checked after the second text replaces
			// it.
			var pulse = Part<Sequence>(Hud, "_bigTextTween");
			Hud.SetBigText("b");
			Assert.False(pulse.IsActive());
			Assert.True(Part<Sequence>(Hud, "_bigTextTween").IsActive());
		}

		[Fact]
		public void InputChoiceRespawnAfkEffectsAndRaycasts()
		{
			StartMatch();
			// The input choice is stored before the HUD is shown again, and the reshown HUD uses
			// the joystick instead of the buttons.
			PlayerPrefs.SetInt("Input", (int)InputType.Joystick);
			Gui.Hide(Hud.gameObject, false);
			Gui.Show<HUD>(LordaraLib.UI.GuiScreenType.Overlay, false);
			Assert.True(Part<GameObject>(Hud, "_movementJoystick").activeSelf);
			Assert.False(Hud._movementButtons.activeSelf);

			// While respawning, the controls are hidden, and the AFK warning line can still be
			// shown.
			Hud.Respawning = true;
			Assert.Equal(0f, Part<CanvasGroup>(Hud, "_controlsGroup").alpha);
			Hud.ShowAFKWarning();
			Assert.True(Part<GameObject>(Hud, "_inactivityLine").activeSelf);

			// Nine repair effects take nine active icons from the pool; identical effects are not
			// merged.
			for (int i = 0; i < 9; i++)
				Hud.AddEffect(new Effect(EffectType.Repair));
			Assert.Equal(9, Part<List<EffectIcon>>(Hud, "effectsPool").Count(e => e.gameObject.activeSelf && e.effect.type == EffectType.Repair));

			Frames(1);
			var raycaster = Part<GraphicRaycaster>(Hud, "_graphicRaycaster");
			// The raycaster stays off while only the HUD is up and turns on once the stats are
			// shown.
			Assert.False(raycaster.enabled);
			Hud.ShowStats();
			Frames(1);
			Assert.True(raycaster.enabled);
		}

		[Fact]
		public void StatsButtonExitButtonAndCarReset()
		{
			StartMatch();
			Hud.ShowStats();
			Assert.True(Gui.TopDialog is MatchStatisticScreen);
			Part<Button>(Gui.TopDialog, "_continueButton").onClick.Invoke();
			Assert.Null(Gui.TopDialog);
			// The HUD still holds the closed screen: the next tap closes it, the one after opens it.
			Hud.ShowStats();
			Assert.Null(Gui.TopDialog);
			Hud.ShowStats();
			Assert.True(Gui.TopDialog is MatchStatisticScreen);
			Gui.Close<MatchStatisticScreen>();

			// Going to the main menu only asks for confirmation; the box is hidden to go on with
			// the battle.
			Hud.GotoMainMenu();
			Assert.Equal(Loc("exit_battle_confirm"), MessageBox());
			Gui.Hide(Gui.TopDialog.gameObject, false);

			var spot = Me.transform.position;
			// ResetCar brings a car moved 100 m away back within 5 m of its spot.
			Me.transform.position += new Vector3(100, 0, 0);
			Hud.ResetCar();
			Assert.True(Vector3.Distance(spot, Me.transform.position) < 5f);
		}

		[Fact]
		public void HintReloadAndAmmoBars()
		{
			StartMatch();
			// The hint is not visible 50 frames after ShowHint, is shown at 70, and is gone 120
			// frames later.
			Frames(160);
			Hud.ShowHint("x");
			Frames(50);
			Assert.Equal("", Text(Hud, "_bigText"));
			Frames(20);
			Assert.Equal("x", Text(Hud, "_bigText"));
			Frames(120);
			Assert.Equal("", Text(Hud, "_bigText"));

			// ReloadPercent feeds the reload fill directly, and SetMaxAmmo lights one bar per
			// round.
			Hud.ReloadPercent = 0.5f;
			Assert.Equal(0.5f, Part<Image>(Hud, "_reload").fillAmount);
			Hud.SetMaxAmmo(3);
			Assert.Equal(3, Part<GameObject[]>(Hud, "_ammoBars").Count(b => b.activeSelf));
		}

		[Fact]
		public void CrosshairFollowsTheWeaponTheLockAndTheRange()
		{
			StartMatch();
			// The car gets ShotGun as its main weapon, so the crosshair follows that weapon.
			Me.ApplyCarState(new CarState { CarId = "Sedan", UpgradeId = "Sedan_0", MainWeaponId = "ShotGun", MainWeaponUpgradeId = "ShotGun_0" });
			var selector = Me.targetSelector;
			// The selector is disabled so the forced target, lock and in-frame flag stay as set.
			selector.enabled = false;
			selector.targetCar = Enemy;
			selector.lockValue = 0.5f;
			selector.IsTargetCarInFrame = true;
			Frames(1);

			var crosshair = Hud.Crosshair;
			Assert.True(Part<GameObject>(crosshair, "box").activeSelf);
			// At a lock of 0.5 the box scale reads 2 - 0.33 = 1.67.
			Assert.Equal(2f - 0.33f, Part<GameObject>(crosshair, "box").transform.localScale.x, 3);
			Assert.NotEqual(TargetArea.instance.transform.localPosition, crosshair.transform.localPosition);
			// The cantShoot marker shows for this target.
			Assert.True(Part<GameObject>(crosshair, "cantShoot").activeSelf);
		}
	}
}
