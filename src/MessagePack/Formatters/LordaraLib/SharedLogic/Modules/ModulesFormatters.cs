// Generated-code stand-ins: each formatter hands its type on to StandardResolver.

namespace MessagePack.Formatters.LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// Declares one MessagePack formatter class for each shared-logic module type, from enums such
	/// as NotificationType to module states, their element types, and EmptyState. Each class is
	/// sealed and has an empty body, so all serialization comes from its StandardFormatter&lt;T&gt;
	/// base, with that type as T. The global:: prefix is required because, inside namespace
	/// MessagePack.Formatters.LordaraLib.SharedLogic.Modules, a bare
	/// LordaraLib.SharedLogic.Modules.X would be looked up in the enclosing
	/// MessagePack.Formatters.LordaraLib namespace and would not reach the game type. To add a
	/// type, add one more line in this form with its fully qualified name.
	/// </summary>
	public sealed class NotificationTypeFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.NotificationType> { }
	public sealed class BattleResultsModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.BattleResultsModuleState> { }
	public sealed class BonusModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.BonusModuleState> { }
	/// <summary>
	/// Each class here covers exactly one T. A state and the type it is built around, such as
	/// CarState and CarsModuleState, therefore appear as two separate lines.
	/// </summary>
	public sealed class CarStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.CarState> { }
	public sealed class CarsModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.CarsModuleState> { }
	public sealed class ChestModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.ChestModuleState> { }
	/// <summary>
	/// ChestsRewardDef is also the element type of the list returned by
	/// SharedLogicCommand.KingChestModule.TryOpenChest.
	/// </summary>
	public sealed class ChestsRewardDefFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.ChestsRewardDef> { }
	public sealed class ChipStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.ChipState> { }
	public sealed class ChipModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.ChipModuleState> { }
	public sealed class ChestSlotInfoFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.ChestSlotInfo> { }
	public sealed class ChestsSlotsStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.ChestsSlotsState> { }
	public sealed class FreeStuffModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.FreeStuffModuleState> { }
	public sealed class KingChestStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.KingChestState> { }
	public sealed class QuestEventsStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.QuestEventsState> { }
	public sealed class ExperienceModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.ExperienceModuleState> { }
	public sealed class GameStatisticModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.GameStatisticModuleState> { }
	public sealed class SentMessageFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.SentMessage> { }
	public sealed class MessagesModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.MessagesModuleState> { }
	public sealed class MoneyModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.MoneyModuleState> { }
	public sealed class MyTestModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.MyTestModuleState> { }
	public sealed class NotificationModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.NotificationModuleState> { }
	public sealed class OfferStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.OfferState> { }
	public sealed class OffersModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.OffersModuleState> { }
	public sealed class LeaderboardLeagueStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.LeaderboardLeagueState> { }
	public sealed class PlayerIdentityStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.PlayerIdentityState> { }
	public sealed class PremiumModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.PremiumModuleState> { }
	public sealed class PremiumShopStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.PremiumShopState> { }
	public sealed class PropertyModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.PropertyModuleState> { }
	public sealed class RandomModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.RandomModuleState> { }
	public sealed class RateGameStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.RateGameState> { }
	/// <summary>
	/// TokenShopSlot and TokenShopState each need their own class, since no class here handles more
	/// than the single type given as T.
	/// </summary>
	public sealed class TokenShopSlotFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.TokenShopSlot> { }
	public sealed class TokenShopStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.TokenShopState> { }
	public sealed class TutorialStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.TutorialState> { }
	public sealed class UpgradesModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.UpgradesModuleState> { }
	public sealed class WeaponStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.WeaponState> { }
	public sealed class WeaponsModuleStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.WeaponsModuleState> { }
	public sealed class EmptyStateFormatter : StandardFormatter<global::LordaraLib.SharedLogic.Modules.EmptyState> { }
}
