/*
 * Gathers seventeen match-server message types as fields of one MessagePack map keyed by field
 * name. Every field is written, and the unset ones are written as nil. Renaming a field therefore
 * changes its wire key for both sender and reader.
 */
using MessagePack;

namespace TestPlugins.DesertWars.Protobuff
{
	/// <summary>One match-server message: exactly one member is set.</summary>
	[MessagePackObject(true)]
	public class DesertWarsServerMessage
	{
		public InitPlayer InitPlayer;
		public SpawnPlayer SpawnPlayer;
		public Skirmish Skirmish;
		public PrepareToStart PrepareToStart;
		public StartMatch StartMatch;
		public CountdownStart CountdownStart;
		public CountdownCancel CountdownCancel;
		public CountdownTick CountdownTick;
		public SuddenDeath SuddenDeath;
		public FinishMatch FinishMatch;
		public ShowStats ShowStats;
		public Cleanup Cleanup;
		public SpawnPickable SpawnPickable;
		public ScoreboardState ScoreboardState;
		public BeforeStartCountodountStarted BeforeStartCountodountStarted;
		public TeamDeathmatchInitialize TeamDeathmatchInitialize;
		public GrabPointsInitialize GrabPointsInitialize;
	}
}
