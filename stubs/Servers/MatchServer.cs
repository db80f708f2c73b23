// Stand-in for the game's match server: the team-deathmatch and grab-points plug-ins of a Photon room
// ("TeamDeathmatchPlugin:<version>", "GrabPointsPlugin:<version>" in the room options ConnectAndJoinToGrabPoints makes),
// attached through PhotonNetwork.RegisterRoomPlugin. It takes the room through one match as GameModeBase, its modes,
// SpawnPoints and ScoreboardStateHolder expect, on timers from the room's properties (SkirmishDuration, MatchDuration in
// seconds; TargetScore: frags, or crates carried in grab points), with the messages PhotonServerInterface reads.
using System;
using System.Collections.Generic;
using System.Linq;
using DesertWars;
using LordaraLib.SharedLogic.Modules;
using MessagePack;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

namespace Servers
{
	public sealed class MatchServer : PhotonRoomPlugin
	{
		/// The room events of PhotonServerInterface: client messages come as 101, server messages go as 102.
		private const byte ClientMessageCode = 101;
		private const byte ServerMessageCode = 102;
		/// GameModeBase.MatchStartDelay: the "get ready" countdown between PrepareToStart and StartMatch.
		private const float BeforeStartSeconds = 3f;
		private const float ShowStatsAfterSeconds = 3f;
		private const float CleanupAfterSeconds = 5f;
		private const float PickupRespawnSeconds = 15f;
		/// The pickups of a team deathmatch, one of each at the start of the match, each spawned again a while after it is taken.
		private static readonly PickableType[] Pickups = { PickableType.Health, PickableType.Damage, PickableType.Barrier };

		private enum Phase { Empty, Warmup, BeforeStart, Match, Finished, Stats, Over }

		private sealed class PendingPickup
		{
			public float Left;
			public int PointId;
			public PickableType Type;
		}

		private readonly bool _grabPoints;
		private readonly ScoreboardState _scoreboard = new ScoreboardState();
		private readonly List<PendingPickup> _pendingPickups = new List<PendingPickup>();
		private Phase _phase;
		private float _clock;
		private bool _clockRunning;
		private bool _botsReceived;
		private CarState[] _bots;
		private bool _playersSeen;
		private int _targetScore;
		private int _warmupSeconds;
		private int _matchSeconds;
		private bool _countdown;
		private Team _countdownTeam;
		private float _tickClock;

		/// Registers the plug-in with the Photon stand-in, so that rooms created with it get a match server.
		public static void Register()
		{
			PhotonNetwork.RegisterRoomPlugin("TeamDeathmatchPlugin", () => new MatchServer(false));
			PhotonNetwork.RegisterRoomPlugin("GrabPointsPlugin", () => new MatchServer(true));
		}

		private MatchServer(bool grabPoints)
		{
			_grabPoints = grabPoints;
		}

		public override void OnCreateGame()
		{
			_targetScore = Property("TargetScore");
			_warmupSeconds = Property("SkirmishDuration");
			_matchSeconds = Property("MatchDuration");
		}

		private int Property(string key)
		{
			var value = Room.CustomProperties[key];
			return value == null ? 0 : Convert.ToInt32(value);
		}

		public override void OnJoin(PhotonPlayer player)
		{
			if (_phase == Phase.Over)
				return;
			Send(new DesertWarsServerMessage { InitPlayer = new InitPlayer() });
			Send(_grabPoints ? new DesertWarsServerMessage { GrabPointsInitialize = new GrabPointsInitialize() } : new DesertWarsServerMessage
			{
				TeamDeathmatchInitialize = new TeamDeathmatchInitialize { MatchDuration = _matchSeconds * 1000, MatchFragLimit = _targetScore }
			});
			if (_phase == Phase.Empty)
			{
				_phase = Phase.Warmup;
				_clock = _warmupSeconds;
				// The clock starts on the next frame, so that the bots the master client sends on entering are in
				// before a warm-up of zero is over.
				_clockRunning = false;
			}
			if (_phase == Phase.Warmup)
				Send(new DesertWarsServerMessage { Skirmish = new Skirmish { WarmupDuration = Mathf.CeilToInt(_clock) } });
			var unit = AddUnit(player.ID);
			SendSpawn(unit);
			SendScoreboard();
		}

		public override void OnLeave(PhotonPlayer player)
		{
			_scoreboard.Players.RemoveAll(p => p.UnitId == player.ID);
			if (Room.PlayerCount == 0)
				_phase = Phase.Over;
			else
				SendScoreboard();
		}

		public override void OnRaiseEvent(PhotonPlayer sender, byte eventCode, object content)
		{
			var bytes = content as byte[];
			if (eventCode != ClientMessageCode || bytes == null)
				return;
			var message = MessagePackSerializer.Deserialize<DesertWarsClientMessage>(bytes);
			if (message.BotStates != null)
				AddBots(message.BotStates);
			else if (message.RegisterDeath != null)
				RegisterDeath(message.RegisterDeath);
			else if (message.OnPickupItem != null)
				PickUp(message.OnPickupItem);
			else if (message.OnDropItem != null)
				Drop(message.OnDropItem);
		}

		public override void OnFrame(float deltaTime)
		{
			SpawnBots();
			if (!_clockRunning)
			{
				_clockRunning = _phase != Phase.Empty;
				return;
			}
			_clock -= deltaTime;
			switch (_phase)
			{
				case Phase.Warmup:
					if (_clock > 0)
						return;
					_phase = Phase.BeforeStart;
					_clock = BeforeStartSeconds;
					Send(new DesertWarsServerMessage { PrepareToStart = new PrepareToStart() });
					Send(new DesertWarsServerMessage
					{
						BeforeStartCountodountStarted = new BeforeStartCountodountStarted { BeforeStartDelay = (int)(BeforeStartSeconds * 1000) }
					});
					break;
				case Phase.BeforeStart:
					if (_clock > 0)
						return;
					_phase = Phase.Match;
					_clock = _matchSeconds;
					Send(new DesertWarsServerMessage { StartMatch = new StartMatch() });
					foreach (var type in _grabPoints ? new[] { PickableType.Barrel } : Pickups)
						Send(new DesertWarsServerMessage { SpawnPickable = new SpawnPickable { PickupSpawnpointId = -1, Type = type } });
					SendScoreboard();
					break;
				case Phase.Match:
					RespawnPickups(deltaTime);
					if (_countdown)
					{
						_tickClock -= deltaTime;
						if (_tickClock <= 0)
							Tick();
					}
					if (_clock <= 0)
						Finish(Leader());
					break;
				case Phase.Finished:
					if (_clock > 0)
						return;
					_phase = Phase.Stats;
					_clock = CleanupAfterSeconds;
					Send(new DesertWarsServerMessage { ShowStats = new ShowStats() });
					break;
				case Phase.Stats:
					if (_clock > 0)
						return;
					_phase = Phase.Over;
					Send(new DesertWarsServerMessage { Cleanup = new Cleanup() });
					break;
			}
		}

		/// A unit joins the smaller team (Alpha on a tie), at the next spawn point of that team.
		private ScoreboardPlayerState AddUnit(int unitId)
		{
			int alpha = _scoreboard.Players.Count(p => p.Team == Team.Alpha);
			int beta = _scoreboard.Players.Count(p => p.Team == Team.Beta);
			var unit = new ScoreboardPlayerState { UnitId = unitId, Team = beta < alpha ? Team.Beta : Team.Alpha };
			_scoreboard.Players.Add(unit);
			return unit;
		}

		private int SpawnPointIndex(ScoreboardPlayerState unit)
		{
			return _scoreboard.Players.Where(p => p.Team == unit.Team).ToList().IndexOf(unit);
		}

		private void SendSpawn(ScoreboardPlayerState unit)
		{
			Send(new DesertWarsServerMessage
			{
				SpawnPlayer = new SpawnPlayer { PlayerId = unit.UnitId, Team = unit.Team, SpawnPointIndex = SpawnPointIndex(unit) }
			});
		}

		/// Bots are room objects, as the room's server makes them: a bot's unit id is its car's view id (UnitIdUtils), so
		/// the server gives them view ids from the top of the room objects' range, apart from the players' actor numbers.
		/// They come in after the room's players (SpawnBots), as a bot's damage depends on the player's team
		/// (CarScript.ApplyCarState).
		private void AddBots(CarState[] bots)
		{
			if (_botsReceived || _phase == Phase.Empty || _phase > Phase.BeforeStart)
				return;
			_botsReceived = true;
			_bots = bots;
		}

		/// Spawns the bots once each player's car is in and has started (seen on an earlier frame). The cars are built
		/// through the master client of this process, which runs the room objects.
		private void SpawnBots()
		{
			if (_bots == null)
				return;
			var views = UnityEngine.Object.FindObjectsOfType<PhotonView>();
			bool playersIn = _scoreboard.Players.All(p => views.Any(v => v.ownerId == p.UnitId));
			if (!playersIn || !_playersSeen)
			{
				_playersSeen = playersIn;
				return;
			}
			var bots = _bots;
			_bots = null;
			if (PhotonNetwork.room != Room || !PhotonNetwork.isMasterClient)
			{
				Debug.LogWarning("Match server: no master client of this room in the process; the bots are not spawned.");
				return;
			}
			for (int i = 0; i < bots.Length; i++)
			{
				var unit = AddUnit(PhotonNetwork.MAX_VIEW_IDS - 1 - i);
				var car = InstantiateRoomObject("Car", unit.UnitId, new object[]
				{
					MessagePackSerializer.Serialize(bots[i]), (byte)unit.Team, SpawnPointIndex(unit), true, "Bot " + (i + 1)
				});
				if (car == null)
				{
					_scoreboard.Players.Remove(unit);
					continue;
				}
				SendSpawn(unit);
			}
			SendScoreboard();
		}

		private ScoreboardPlayerState UnitOfView(int viewId)
		{
			int unitId = UnitIdUtils.GetUnitId(viewId);
			return _scoreboard.Players.FirstOrDefault(p => p.UnitId == unitId);
		}

		private void RegisterDeath(RegisterDeath death)
		{
			if (_phase != Phase.Match)
				return;
			var victim = UnitOfView(death.VictimId);
			var killer = UnitOfView(death.KillerId);
			if (victim != null)
				victim.Deaths++;
			if (killer != null && victim != null && killer != victim && killer.Team != victim.Team)
				killer.Kills++;
			SendScoreboard();
			if (_grabPoints || killer == null || victim == null || killer.Team == victim.Team)
				return;
			int frags = TeamScore(killer.Team);
			if (frags >= _targetScore)
				Finish(killer.Team);
			else if (frags >= _targetScore - 1 && (!_countdown || _countdownTeam != killer.Team))
			{
				// One frag from the limit: the clock becomes the server's countdown for that team. Its ticks come a
				// second apart from its start; a countdown that passes to the other team ticks at once.
				bool started = _countdown;
				_countdown = true;
				_countdownTeam = killer.Team;
				if (started)
					Tick();
				else
				{
					Send(new DesertWarsServerMessage { CountdownStart = new CountdownStart() });
					_tickClock = 1f;
				}
			}
		}

		private void Tick()
		{
			_tickClock = 1f;
			Send(new DesertWarsServerMessage { CountdownTick = new CountdownTick { Time = Mathf.CeilToInt(Mathf.Max(_clock, 0)), Team = _countdownTeam } });
		}

		private void PickUp(PickupItemEvent pickup)
		{
			var unit = UnitOfView(pickup.PlayerPhotonViewId);
			// Barrels and multikills are carried; the rest take effect at once.
			if (unit != null && (pickup.PickableType == PickableType.Barrel || pickup.PickableType == PickableType.MULTIKILL)
				&& !unit.Items.Contains(pickup.ItemId))
				unit.Items.Add(pickup.ItemId);
			if (_phase == Phase.Match && pickup.PickupSpawnpointId >= 0)
				_pendingPickups.Add(new PendingPickup { Left = PickupRespawnSeconds, PointId = pickup.PickupSpawnpointId, Type = pickup.PickableType });
			SendScoreboard();
			if (_grabPoints && unit != null && _phase == Phase.Match && TeamScore(unit.Team) >= _targetScore)
				Finish(unit.Team);
		}

		private void Drop(PickupItemEvent drop)
		{
			foreach (var unit in _scoreboard.Players)
				unit.Items.Remove(drop.ItemId);
			SendScoreboard();
		}

		private void RespawnPickups(float deltaTime)
		{
			foreach (var pending in _pendingPickups.ToArray())
			{
				pending.Left -= deltaTime;
				if (pending.Left > 0)
					continue;
				_pendingPickups.Remove(pending);
				Send(new DesertWarsServerMessage { SpawnPickable = new SpawnPickable { PickupSpawnpointId = pending.PointId, Type = pending.Type } });
			}
		}

		private int TeamScore(Team team)
		{
			return _scoreboard.Players.Where(p => p.Team == team).Sum(p => _grabPoints ? p.Items.Count : p.Kills);
		}

		private Team Leader()
		{
			int alpha = TeamScore(Team.Alpha);
			int beta = TeamScore(Team.Beta);
			return alpha > beta ? Team.Alpha : beta > alpha ? Team.Beta : Team.None;
		}

		private void Finish(Team winner)
		{
			_phase = Phase.Finished;
			_clock = ShowStatsAfterSeconds;
			_countdown = false;
			_pendingPickups.Clear();
			Send(new DesertWarsServerMessage { FinishMatch = new FinishMatch { Winner = winner } });
		}

		private void SendScoreboard()
		{
			_scoreboard.AlphaScore = TeamScore(Team.Alpha);
			_scoreboard.BetaScore = TeamScore(Team.Beta);
			Send(new DesertWarsServerMessage { ScoreboardState = _scoreboard });
		}

		private void Send(DesertWarsServerMessage message)
		{
			BroadcastEvent(ServerMessageCode, MessagePackSerializer.Serialize(message));
		}
	}
}
