/*
 * Drives the menu tutorial's weapon-list step through OpenWeaponsAt. That helper starts in the
 * menu, turns the tutorial on and makes Tutorial read the saved step again. It then saves the
 * requested step and opens the garage and its main-gun list, waiting frames after each open so the
 * screens and the overlay can set themselves up. The ShotGun, Overlay and SavedStep properties
 * look up their object or value on every read, so they reflect the frames a test has already run.
 * The tests check the overlay's placement and animations, that tapping the card or leaving the
 * list saves receive_reward_done and hides the overlay, and that any other step shows no hint.
 */
using System.Linq;
using System.Reflection;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Tutorials
{
	/// <summary>
	/// The menu tutorial's step on the weapon list: a played player at the HardMoneyPopUp step, with the tutorial on,
	/// opens the garage's weapon list, where the list turns on the pointer of the ShotGun card.
	/// </summary>
	public class MenuTutorialTests : GameTest
	{
		WeaponSelectScreen OpenWeaponsAt(TutorialStep step)
		{
			StartInMenu();
			// The tutorial is turned on only after StartInMenu, so the menu itself starts without
			// it and only the screens opened below see it.
			Config.DisableTutorial = false;
			// Tutorial reads the saved step once a process: this is as the next start of a player at that step.
			typeof(global::Tutorial).GetField("initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			// The step is saved before the garage opens, so Tutorial reads this step rather than
			// the one StartInMenu left.
			SharedLogicCommand.TutorialModule.SetStep(step);
			Object.FindObjectOfType<MainMenuScreen>().OpenGarage();
			// The garage screen needs these frames before DoChangeMainGun is called on it.
			Frames(2);
			var list = Gui.Get<SetupCarScreen>().DoChangeMainGun();
			Frames(2);
			return list;
		}

		/// <summary>
		/// First throws if no ShotGun card is in the scene, so a test that needs the card fails at
		/// once.
		/// </summary>
		static ItemView ShotGun { get { return Object.FindObjectsOfType<ItemView>().First(i => i.ItemId == "ShotGun"); } }

		static TutorialBackground Overlay { get { return Gui.Get<TutorialBackground>(); } }

		static TutorialStep SavedStep { get { return Resolve<TutorialModule>().CurrentStep; } }

		[Fact]
		public void StepShowsItsHintOverTheCardAndTheTapSavesTheNextStep()
		{
			OpenWeaponsAt(TutorialStep.HardMoneyPopUp);

			Assert.Same(Overlay, Gui.TopOverlay);
			// While the hint shows, the card is moved under the overlay; the test checks this by
			// its parent.
			Assert.Same(Overlay.transform, ShotGun.transform.parent);
			var popup = Overlay.GetComponentsInChildren<TutorialPopup>().Single();
			Assert.Equal(TutorialStep.HardMoneyPopUp, popup.step);
			Assert.Equal("Short of coins? Crystals buy this weapon at once.", popup.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);

			ShotGun.GetComponent<Button>().onClick.Invoke();
			Frames(30);

			// The saved step becomes receive_reward_done, not simply the step after
			// HardMoneyPopUp.
			Assert.Equal(TutorialStep.receive_reward_done, SavedStep);
			Assert.False(Overlay.gameObject.activeSelf);
			// The card is back inside the weapon list once the step is done.
			Assert.NotNull(ShotGun.GetComponentInParent<WeaponSelectScreen>());
			Assert.Empty(Errors);
		}

		[Fact]
		public void OverlayFadesToHalfAndTheArrowBobsAboveTheCard()
		{
			OpenWeaponsAt(TutorialStep.HardMoneyPopUp);
			var arrow = Overlay.transform.Find("Arrow");
			var image = Overlay.GetComponent<Image>();
			float before = image.color.a;
			Frames(30);

			Assert.True(before < 0.1f);
			// The overlay's alpha starts near zero and settles at exactly 0.5 within 30 frames.
			Assert.Equal(0.5f, image.color.a);
			Assert.True(arrow.gameObject.activeSelf);
			// Half the card's 240 height and a tenth more above its centre, pointing down at it.
			Assert.Equal(ShotGun.transform.localPosition + Vector3.up * 132, arrow.localPosition);
			var heights = Enumerable.Range(0, 10).Select(i => { Frames(1); return arrow.GetChild(0).localPosition.y; }).ToList();
			// Over ten frames the bob must give more than five different heights, all between 40
			// and 115.
			Assert.True(heights.Distinct().Count() > 5 && heights.All(y => y >= 40 && y <= 115));
		}

		[Fact]
		public void HintFadesInWithABlinkingArrowAndAShineSweepingThePopup()
		{
			OpenWeaponsAt(TutorialStep.HardMoneyPopUp);
			var popups = Overlay.transform.Find("Popups").GetComponent<CanvasGroup>();
			var arrow = Overlay.transform.Find("Arrow").GetChild(0).GetComponent<Image>();
			var shine = Overlay.GetComponentInChildren<TutorialPopup>().transform.Find("Shine");
			float fadingFrom = popups.alpha;
			// Each frame records the arrow image's alpha and the shine's x position.
			var frames = Enumerable.Range(0, 30).Select(i => { Frames(1); return new { arrow.color.a, shine.localPosition.x }; }).ToList();

			Assert.True(fadingFrom < 1f);
			Assert.Equal(1f, popups.alpha);
			// The blink dips below 0.6 and rises above 0.9, but never drops under 0.4.
			Assert.True(frames.Min(f => f.a) < 0.6f && frames.Max(f => f.a) > 0.9f && frames.All(f => f.a >= 0.4f));
			// The shine starts left of -100 and passes 100 within the 30 frames.
			Assert.True(frames[0].x < -100 && frames.Max(f => f.x) > 100);
		}

		[Fact]
		public void LeavingTheListWhileTheStepShowsCompletesIt()
		{
			OpenWeaponsAt(TutorialStep.HardMoneyPopUp);

			// Going back from the list while the hint shows still advances the saved step.
			Gui.GoBack();
			Frames(30);

			Assert.Equal(TutorialStep.receive_reward_done, SavedStep);
			Assert.False(Overlay.gameObject.activeSelf);
		}

		[Fact]
		public void NoHintAtAnotherStep()
		{
			// OpenFirstChest is not the weapon-list step, so the list opens with no overlay on top
			// and the step stays unchanged.
			OpenWeaponsAt(TutorialStep.OpenFirstChest);
			Frames(10);

			Assert.NotSame(Overlay, Gui.TopOverlay);
			Assert.Equal(TutorialStep.OpenFirstChest, SavedStep);
		}
	}
}
