// Generated-code stand-ins: each formatter hands its type on to StandardResolver.

namespace MessagePack.Formatters.TestPlugins.DesertWars.Protobuff
{
	/// <summary>
	/// Declares one sealed formatter class with an empty body for each DesertWars protocol type,
	/// from the Team and PickableType enums up to DesertWarsServerMessage and
	/// DesertWarsClientMessage. Each class takes all of its behavior from
	/// StandardFormatter&lt;T&gt;. The global:: prefix is required because, inside
	/// MessagePack.Formatters.TestPlugins.DesertWars.Protobuff, a bare
	/// TestPlugins.DesertWars.Protobuff.X would be looked up in the enclosing
	/// MessagePack.Formatters.TestPlugins namespace and would not find the game type.
	/// </summary>
	public sealed class TeamFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.Team> { }
	public sealed class PickableTypeFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.PickableType> { }
	public sealed class InitPlayerFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.InitPlayer> { }
	public sealed class SpawnPlayerFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.SpawnPlayer> { }
	public sealed class SkirmishFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.Skirmish> { }
	/// <summary>
	/// Each match phase, from PrepareToStart through Cleanup, is a separate type and so has its own
	/// line. A new message type needs one more class in this same form.
	/// </summary>
	public sealed class PrepareToStartFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.PrepareToStart> { }
	public sealed class StartMatchFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.StartMatch> { }
	public sealed class CountdownStartFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.CountdownStart> { }
	public sealed class CountdownCancelFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.CountdownCancel> { }
	public sealed class CountdownTickFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.CountdownTick> { }
	public sealed class SuddenDeathFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.SuddenDeath> { }
	public sealed class FinishMatchFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.FinishMatch> { }
	public sealed class ShowStatsFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.ShowStats> { }
	public sealed class CleanupFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.Cleanup> { }
	public sealed class SpawnPickableFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.SpawnPickable> { }
	public sealed class ScoreboardPlayerStateFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.ScoreboardPlayerState> { }
	public sealed class ScoreboardStateFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.ScoreboardState> { }
	public sealed class BeforeStartCountodountStartedFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.BeforeStartCountodountStarted> { }
	public sealed class TeamDeathmatchInitializeFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.TeamDeathmatchInitialize> { }
	public sealed class GrabPointsInitializeFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.GrabPointsInitialize> { }
	public sealed class DesertWarsServerMessageFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.DesertWarsServerMessage> { }
	public sealed class RespawnUnitFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.RespawnUnit> { }
	public sealed class RegisterDeathFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.RegisterDeath> { }
	public sealed class PickupItemEventFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.PickupItemEvent> { }
	public sealed class SetPlayerLevelFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.SetPlayerLevel> { }
	public sealed class DesertWarsClientMessageFormatter : StandardFormatter<global::TestPlugins.DesertWars.Protobuff.DesertWarsClientMessage> { }
}
