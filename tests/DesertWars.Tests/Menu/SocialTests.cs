/*
 * Tests of the name, chat, profile, rating, feedback and terms screens. They open each screen from
 * the top bar, the menu or Gui.Show and drive its handlers directly. The checks then read status
 * labels, PlayerIdentity, RateGameModule, the log of opened links and the request queue. Played
 * games are added through GameStatisticsModule to bring up the rating offer.
 */
using System.Linq;
using LordaraLib.ChatClient;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DesertWars.Tests.Menu
{
	/// <summary>The name, chat, profile, rating, feedback and terms screens.</summary>
	public class SocialTests : MenuTest
	{
		[Fact]
		public void ANewNameIsCheckedThenSetAndShown()
		{
			InMenu();
			Press(Bar, "_settingsButton");
			Frames(1);
			((SettingsScreen)Gui.TopOverlay).OnClickChangeName();
			var screen = (ChangeNameScreen)Gui.TopOverlay;
			Frames(1);
			var input = Part<InputField>(screen, "_inputField");

			var name = Resolve<PlayerIdentity>().PlayerName;
			// The array alternates an input with its expected status, so the loop steps by two.
			// Empty, three letters (minimum 5), thirteen letters (maximum 12) and a banned word
			// are all refused.
			var tries = new[] { "", "Error: empty name", "abc", "Name is too short, 5 symbols at least",
				"ThirteenChars", "Your name is too long. You can use only 12 symbols", "Sh1tHead", "You can't use this name. Pick another one." };
			for (int i = 0; i < tries.Length; i += 2)
			{
				input.text = tries[i];
				screen.TrySetNewName();
				Assert.Equal(tries[i + 1], Text(screen, "_statusLine"));
			}
			// None of the refused tries changed the stored name.
			Assert.Equal(name, Resolve<PlayerIdentity>().PlayerName);

			input.text = "GoodName";
			screen.TrySetNewName();
			// An accepted name is stored, shown in the top bar caption and closes the screen.
			Assert.Equal("GoodName", Resolve<PlayerIdentity>().PlayerName);
			Assert.Equal("GoodName", Text(Bar, "_caption"));
			Assert.False(Gui.TopOverlay is ChangeNameScreen);
			Assert.Empty(Errors);
		}

		[Fact]
		public void ChatConnectsSendsAndShowsTheChannel()
		{
			InMenu();
			Press(Bar, "_chatButton");
			var chat = (ChatScreen)Gui.TopOverlay;
			// The chat must reach CONNECTED, and one frame must pass, before its status image
			// turns green.
			Assert.True(Run(() => Resolve<ChatClientUnity>().State == ChatClientLidgren.STATE.CONNECTED));
			Frames(1);
			Assert.Equal(Color.green, Part<Image>(chat, "_connectionStatusImage").color);

			var messages = Part<Text>(chat, "_messagesText");
			// The log is filled to 32760 characters. After the echo of "hi" it must stay below
			// 32767, so older text is cut from it.
			messages.text = new string('x', 32760);
			Part<InputField>(chat, "_inputField").text = "hi";
			Press(chat, "_sendMessageButton");
			Assert.Equal("", Part<InputField>(chat, "_inputField").text);

			Assert.True(Run(() => messages.text.EndsWith(Resolve<PlayerIdentity>().PlayerName + ": hi")));
			Assert.True(messages.text.Length < 32767);
			// A scroll moved to the top goes back to the bottom within five frames.
			Part<ScrollRect>(chat, "_scroll").verticalNormalizedPosition = 1;
			Frames(5);
			Assert.Equal(0f, Part<ScrollRect>(chat, "_scroll").verticalNormalizedPosition);
			Assert.Empty(Errors);
		}

		[Fact]
		public void TheProfileOpensAndClosesBackToTheMenu()
		{
			InMenu();
			Menu.OpenProfile();
			var profile = (ProfileScreen)Gui.TopScreen;

			// Closing the profile shows MainMenuScreen again and deactivates the profile.
			profile.Close();

			Assert.Equal("MainMenuScreen", Gui.TopScreen.name);
			Assert.False(profile.gameObject.activeSelf);
		}

		static RateGameScreen ShowRating()
		{
			return Gui.Show<RateGameScreen>(withFade: false);
		}

		/// <summary>
		/// Clicks the star button at the given index.
		/// </summary>
		static void Star(RateGameScreen screen, int index)
		{
			screen.OnRatingStarClick(Part<Button[]>(screen, "_stars")[index]);
		}

		[Fact]
		public void AHighRatingOpensTheStoreALowOneTheFeedbackLaterAsksAgainLater()
		{
			InMenu();
			var rating = Resolve<RateGameModule>();
			// Three played games bring up the offer, and RateLater hides it. Five more games bring
			// it back.
			for (int i = 0; i < 3; i++)
				LordaraLib.SharedLogicClient.SharedLogicCommand.GameStatisticsModule.AddPlayedGames();

			ShowRating().RateLater();
			Assert.False(rating.IsOfferToRateGame());
			for (int i = 0; i < 5; i++)
				LordaraLib.SharedLogicClient.SharedLogicCommand.GameStatisticsModule.AddPlayedGames();
			Assert.True(rating.IsOfferToRateGame());

			// The second star counts as a low rating: the offer stops and the feedback screen
			// follows within 10 frames.
			Star(ShowRating(), 1);
			Assert.False(rating.IsOfferToRateGame());
			Frames(10);
			Assert.IsType<SendFeedbackScreen>(Gui.TopScreen);

			var screen = ShowRating();
			// The fourth star leaves the fifth grey and opens the store page within 10 frames.
			Star(screen, 3);
			Assert.Equal(Color.gray, Part<Button[]>(screen, "_stars")[4].targetGraphic.color);
			Frames(10);
			Assert.Contains("Application.OpenURL: market://details?id=", Log.Last(l => l.StartsWith("Application.OpenURL")));
			Assert.False(Gui.TopScreen is RateGameScreen);
			Assert.Empty(Errors);
		}

		[Fact]
		public void FeedbackIsSentFromFourCharactersAndThanked()
		{
			InMenu();
			for (int i = 0; i < 3; i++)
				LordaraLib.SharedLogicClient.SharedLogicCommand.GameStatisticsModule.AddPlayedGames();
			var screen = Gui.Show<SendFeedbackScreen>(withFade: false);
			var send = Part<Button>(screen, "_sendButton");
			Assert.False(send.interactable);
			// Three characters keep Send disabled. "bad ui", at six, enables it once both the
			// field and the change handler have it.
			screen.OnFeedbackChanged("bad");
			Assert.False(send.interactable);
			Part<TMPro.TMP_InputField>(screen, "_feedback").text = "bad ui";
			screen.OnFeedbackChanged("bad ui");
			Assert.True(send.interactable);

			screen.Send();

			Assert.Equal(Loc("ThanksForFeedback"), Box);
			Assert.False(Gui.TopScreen is SendFeedbackScreen);
			Assert.False(Resolve<RateGameModule>().IsOfferToRateGame());
			// Sending thanks the player, closes the screen, ends the rating offer and must empty
			// the request queue.
			Assert.True(Run(() => Part<System.Collections.ICollection>(Resolve<LordaraLib.ServerClientUtils.RequestQueue>(), "_queue").Count == 0));
			Assert.Empty(Errors);
		}

		[Fact]
		public void AcceptingTheTermsIsRememberedAndCloses()
		{
			InMenu();
			var popup = Gui.Show<AgreementPopup>(GuiScreenType.Dialog);
			Frames(1);
			popup.ToUClick();
			popup.PPClick();
			// Both the terms link and the privacy link log an http OpenURL.
			Assert.Equal(2, Log.Count(l => l.StartsWith("Application.OpenURL: http")));

			// Accepting stores 1 under the agreed key and closes the dialog.
			popup.AcceptClick();

			Assert.True(popup.Agreed);
			Assert.Equal(1, PlayerPrefs.GetInt(AgreementPopup.agreed_key));
			Assert.Null(Dialog);
			Assert.Empty(Errors);
		}
	}
}
