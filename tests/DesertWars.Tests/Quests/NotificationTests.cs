/*
 * Pushes notices through the notifications manager and watches the notification module's queue and
 * the GUI's top dialog. A notice waits while another screen is up, then opens the screen for its
 * kind and leaves the queue. Notices and Queued resolve the manager and the pending count each
 * time they are read.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using S;
using TMPro;
using UnityEngine;
using Xunit;

namespace DesertWars.Tests.Quests
{
	public class NotificationTests : QuestTest
	{
		static DesertWarsNotificationsManager Notices { get { return Resolve<DesertWarsNotificationsManager>(); } }
		static int Queued { get { return Resolve<NotificationModule>().GetNotificationCount(); } }

		[Fact]
		public void NoticeWaitsInTheQueueWhileAnotherScreenIsUpThenShowsItsScreenAndLeaves()
		{
			StartInMenu();
			OpenQuests();
			// The quest screen is open, so the level-up notice stays queued through 60 frames and
			// no dialog opens.
			Notices.AddNotification(NotificationType.LevelUp, "level_3", 3);
			Frames(60);
			Assert.Equal(1, Queued);
			Assert.Null(Gui.TopDialog);

			CloseQuests();
			Assert.True(Run(() => Gui.TopDialog is LevelupScreen));
			Assert.Equal(0, Queued);
			Assert.Equal("Level 3", Part<TMP_Text>(Gui.TopDialog, "_level").text);
			Assert.Empty(Errors);
		}

		[Fact]
		public void EachNoticeKindOpensItsScreenAnUnknownOneIsDroppedAndAQuestNoticeWaitsOutVictory()
		{
			StartInMenu();
			// ItemReadyToUnlock has no handler. It is dropped with the one error the test expects
			// at the end, and the next notice still opens its screen.
			Notices.AddNotification(NotificationType.ItemReadyToUnlock, "Police");
			Notices.AddNotification(NotificationType.AttributeUpgrade, "MiniCooper_0");
			Assert.True(Run(() => Gui.TopDialog is UpgradeScreen));
			Gui.Hide<UpgradeScreen>(false);
			Notices.AddNotification(NotificationType.leaderboard_reward, "league_bronze");
			Assert.True(Run(() => Gui.TopDialog is LeaderboardRewardScreen));
			Gui.Hide<LeaderboardRewardScreen>(false);

			Gui.Show<VictoryScreen>(withFade: false);
			// Even with SkipScreenValidation set, the quest notice waits while the victory screen
			// is shown.
			Notices.AddNotification(new NotificationContainer { Type = NotificationType.quest_completed, ContentId = "quest_level", SkipScreenValidation = true });
			Frames(60);
			Assert.Equal(1, Queued);
			Gui.Hide<VictoryScreen>(false);
			Assert.True(Run(() => Gui.TopDialog is QuestPopup));
			Assert.Equal(0, Queued);
			Assert.Equal(new[] { "Error: NotificationManager can't process type: ItemReadyToUnlock" }, Errors);
		}

		[Fact]
		public void QuestProgressQueuesANoticeShownAsAToastThatFadesAndClosesItself()
		{
			StartInMenu();
			// Raising quest_level by 2 completes it, which queues a notice shown as a QuestPopup
			// toast.
			SharedLogicCommand.DesertWarsQuestsModule.DebugIncrementQuestById("quest_level", 2);
			Assert.True(Run(() => Gui.TopDialog is QuestPopup));
			var toast = (QuestPopup)Gui.TopDialog;
			Assert.Equal("Quest completed \"<color=#00F46DFF>Reach level 3</color>\"", Text(toast, "_message"));
			Assert.Equal("2/2", Text(toast, "_count"));
			Assert.True(Run(() => Part<CanvasGroup>(toast, "_canvasGroup").alpha == 1f));
			// The toast fades fully in and then destroys itself, which Unity's == reports as null.
			Assert.True(Run(() => toast == null));
			Assert.Empty(Errors);
		}

		[Fact]
		public void QuestProgressInTheTutorialMissionQueuesNoNotice()
		{
			Start();
			SharedLogicCommand.DesertWarsQuestsModule.IncrementQuestByType("FinishTutorialMission", 1);
			Frames(2);
			// The game is started with Start, not StartInMenu. The quest still completes, but
			// nothing is queued.
			Assert.Equal(1f, Quests.GetQuestStateCopy("quest_tutorial").Completed);
			Assert.Equal(0, Queued);
		}

		[Fact]
		public void LevelUpFromBattleResultsShowsTheLevelUpNotice()
		{
			StartInMenu();
			Frames(1);
			for (int i = 0; i < 2; i++)
				SharedLogicCommand.BattleResultsModule.RegisterResult(new BattleResult { Victory = true }, false);
			// Two registered victories bring up the level-up screen for level 1.
			Assert.True(Run(() => Gui.TopDialog is LevelupScreen));
			Assert.Equal("Level 1", Part<TMP_Text>(Gui.TopDialog, "_level").text);
			Assert.Empty(Errors);
		}
	}
}
