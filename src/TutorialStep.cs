/// <summary>
/// The tutorial's steps in the order they are played: code compares them with &lt; and &gt; and
/// advances with Step + 1.
/// </summary>
public enum TutorialStep
{
	NONE,
	Step0 = NONE,
	Navigation,
	WeaponChest,
	Tryout,
	TryoutSlot,
	TryoutButton,
	Advice,
	/// <summary>Skipped: a step landing here moves on to StatisticButton_1.</summary>
	Airdrop_3_1,
	StatisticButton_1,
	StatisticScreen,
	Device,
	OnlyInfoText,
	DailyQuestsTutorial,
	OpenFirstChest,
	HardMoneyPopUp,
	receive_reward_done,
	Finished
}
