namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>What a queued notification announces; its ContentId is named below.</summary>
	public enum NotificationType
	{
		/// <summary>ContentId: the finished upgrade's def id.</summary>
		upgrade_completed,
		/// <summary>ContentId: the league id.</summary>
		leaderboard_reward,
		/// <summary>ContentId: the quest def id.</summary>
		quest_completed,
		/// <summary>ContentId: the ExperienceDef id; ContentAmount: the new level.</summary>
		experience_levelup,
		/// <summary>ContentId: the car or weapon id.</summary>
		ItemReadyToUnlock,
		AttributeUpgrade = upgrade_completed,
		LevelUp = experience_levelup
	}
}
