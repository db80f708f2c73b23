/*
 * Team deathmatch rules on top of GameModeBase, driving HUD text, the match timer and pickups from
 * server state messages. OnServerMessage reads the match duration and frag limit from the
 * initialize message. StateStartMatch then shows the limit and starts a per-second timer, which a
 * countdown tick stops so the server's time takes over. Each scoreboard update recomputes the
 * frags the local team still needs and briefly shows them near the end. Pickups are spawned only
 * on the master client.
 */
using System.Collections;
using System.Linq;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DesertWars
{
	public class TeamDeathmatchGameMode : GameModeBase
	{
		public static float PickableHeal = .2f;
		public static float PickableBarrier = .05f;

		private Coroutine _timerRoutine;

		private bool _countdownStarted;
		private int _matchDuration;
		protected int _fragsToWin = 10;
		[SerializeField]
		protected int _fragsLeftNotifyAt = 3;
		/// <summary>
		/// Starts equal to the default limit, so the first update with zero frags is skipped as
		/// unchanged.
		/// </summary>
		private int fragsLeft = 10;

		protected override void OnScoreboardStateUpdated()
		{
			base.OnScoreboardStateUpdated();
			if (CarScript.Player == null || CarScript.Player.Team == Team.None) {
				return;
			}
			var playerTeamFrags = _scoreboardStateHolder.GetTeamFrags(CarScript.Player.Team);
			// The notice is shown only when the remaining count changes, not on every scoreboard
			// update.
			if (fragsLeft == _fragsToWin - playerTeamFrags) {
				return;
			}
			fragsLeft = _fragsToWin - playerTeamFrags;
			var shouldNotify = fragsLeft <= _fragsLeftNotifyAt;
			// With limit 10 and threshold 3, 8 team frags leave 2 and show FragsCounter, while 10
			// frags leave 0 and return before any text.
			if (!shouldNotify || playerTeamFrags >= _fragsToWin) {
				return;
			}

			// While a countdown runs, the HurryUp text stays and no frag notice replaces it.
			if (!_countdownStarted) {
				// The shared builder is reset before it is reused.
				StringCache.builder.Length = 0;
				if (fragsLeft > 1) {
					StringCache.builder.ConcatFormat(_localizationData.Get("FragsCounter"), fragsLeft);
				} else if (fragsLeft == 1) {
					StringCache.builder.ConcatFormat(_localizationData.Get("FragCounter"), fragsLeft);
				} else {
					_hud.SetBigText(string.Empty);
					return;
				}
				_hud.SetBigText(StringCache.builder.ToString());
				ClearBigText(3);
			}
		}

		public override bool IsDropItemsAllowed
		{
			get { return false; }
		}

		public override GameMode Mode
		{
			get { return GameMode.TeamDeathmatch; }
		}

		protected override void StateSpawnPickable(SpawnPickable spawnPickable)
		{
			SpawnPickableObject(spawnPickable);
		}

		protected override void StateStartMatch(StartMatch startMatch)
		{
			base.StateStartMatch(startMatch);
			_hud.SetStatusText(string.Format(_localizationData.Get("TDM_frags_to_win"), _fragsToWin));
			_hud.SetBigText(string.Format(_localizationData.Get("TDM_frags_to_win"), _fragsToWin));
			ClearBigText(5);
			_hud.SetTime(0);
			_hud._barrelCounter.SetActive(false);
			// Uses _matchDuration, so the initialize message must come before the match start.
			_timerRoutine = StartCoroutine(Timer(_matchDuration));
		}

		private IEnumerator Timer(int seconds)
		{
			// Counting includes zero: starting at 3, it shows 3, 2, 1, 0, one second apart.
			while (seconds >= 0) {
				_hud.SetTime(seconds);
				seconds--;
				yield return OneSecond;
			}
		}

		protected override void StateCountdownStart(CountdownStart countdownStart)
		{
			base.StateCountdownStart(countdownStart);
			_hud.SetBigText(_localizationData.Get("HurryUp"));
			_countdownStarted = true;
		}

		protected override void StateCountdownCancel(CountdownCancel countdownCancel)
		{
			base.StateCountdownCancel(countdownCancel);
			_countdownStarted = false;
		}

		protected override void StateCountdownTick(CountdownTick countdownTick)
		{
			// The timer may not be running yet, so StopCoroutine is called only when it exists.
			if (_timerRoutine != null) {
				StopCoroutine(_timerRoutine);
			}

			_hud.SetBigText(string.Empty);

			// A tick of 5 shows 4, and a tick of 0 or 1 shows 0.
			var displayTime = Mathf.Max(countdownTick.Time - 1, 0);
			_hud.SetTime(displayTime);
			// The flag is true when the counting team is the local player's team.
			_hud.SetCountdownTick(StringCache.ToStringFast(displayTime), countdownTick.Team == CarScript.PlayerTeam);
		}

		private void SpawnPickableObject(SpawnPickable spawnPickable, bool impulse = false)
		{
			if (!PhotonNetwork.isMasterClient) {
				return;
			}

			if (!IsSpawnPickupsAllowed()) {
				return;
			}

			// Gives a 0.5-unit horizontal offset in a random direction; the -1 branch uses the
			// same offset for every point it fills.
			var circular = Random.insideUnitCircle.normalized*.5f;
			var randomOffset = new Vector3(circular.x, 0, circular.y);
			// An id of -1 spawns on every free point of the requested type at once.
			if (spawnPickable.PickupSpawnpointId == -1) {
				var suitableSpawnPoints = _cubeSpawnPoints.Where(s => s.type == spawnPickable.Type && _spawnPointAvailability[s]).ToArray();
				var prefabName = GetPickupPrefabName(spawnPickable.Type);
				for (int index = 0; index < suitableSpawnPoints.Length; index++) {
					var go = PhotonNetwork.InstantiateSceneObject(prefabName, suitableSpawnPoints[index].transform.position + randomOffset, Quaternion.identity, 0, null);
					var pickup = go.GetComponent<PickupItem>();
					// The stored id is the index in the full _cubeSpawnPoints array, not in the
					// filtered one.
					pickup.spawnPointId = System.Array.IndexOf(_cubeSpawnPoints, suitableSpawnPoints[index]);
					pickup.Drop(suitableSpawnPoints[index].transform.position, false, true, impulse);
					// Marking the point unavailable makes later spawn requests skip it.
					_spawnPointAvailability[suitableSpawnPoints[index]] = false;
				}
			} else {
				var point = _cubeSpawnPoints[spawnPickable.PickupSpawnpointId];
				// A point that is still occupied is logged and left unchanged.
				if (!_spawnPointAvailability[point]) {
					Debug.LogError("Tried to spawn on unavailiable point");
					return;
				}
				var go = PhotonNetwork.InstantiateSceneObject(GetPickupPrefabName(point.type), point.transform.position + randomOffset, Quaternion.identity, 0, null);
				var pickup = go.GetComponent<PickupItem>();
				pickup.spawnPointId = spawnPickable.PickupSpawnpointId;
				pickup.Drop(point.transform.position, false, true, impulse);
				_spawnPointAvailability[point] = false;
			}
		}

		protected override void StateSuddenDeath(SuddenDeath suddenDeath)
		{
			_hud.SetStatusText(_localizationData.Get("SuddenDeath"));
			_hud.SetBigText(_localizationData.Get("SuddenDeathDescription"));
			_hud.SetCountdownTick(string.Empty);
		}

		public override void OnPlayerDeath()
		{

		}

		public override void OnPlayerRespawn() { }

		protected override void OnServerMessage(DesertWarsServerMessage message)
		{
			base.OnServerMessage(message);
			if (message.TeamDeathmatchInitialize != null) {
				// The server sends milliseconds, and integer division truncates: 300000 gives 300,
				// 1500 gives 1.
				_matchDuration = message.TeamDeathmatchInitialize.MatchDuration/1000;
				_fragsToWin = message.TeamDeathmatchInitialize.MatchFragLimit;
			}
		}
	}
}
