/*
 * Keeps the latest scoreboard snapshot from the server and answers per-unit and per-team questions
 * about it. Start subscribes to the server interface's messages and OnDestroy unsubscribes. Each
 * message that carries a scoreboard replaces the whole snapshot, copies its player list, then
 * raises OnUpdateState so listeners read the new values. Per-unit getters find the unit by a
 * linear scan and return 0 or Team.None when there is no snapshot or no such unit. Team score is
 * kills in team deathmatch and item counts in any other mode.
 */
using System;
using System.Linq;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
	public class ScoreboardStateHolder : MonoBehaviour
	{
		public ScoreboardState State { get { return _scoreboardState; }}

		public event Action OnUpdateState = () => { };

		[Dependency]
		private PhotonServerInterface _photonServerInterface;

		private ScoreboardState _scoreboardState;

		private void Start()
		{
			_photonServerInterface.OnServerMessage += OnServerMessage;
		}

		private void OnDestroy()
		{
			_photonServerInterface.OnServerMessage -= OnServerMessage;
		}

		private void OnServerMessage(DesertWarsServerMessage message)
		{
			if (message.ScoreboardState != null) {
				_scoreboardState = message.ScoreboardState;
				_scoreboardState.Players = _scoreboardState.Players.ToList(); // Prevent concurrent modification exception
                // Raised only after the list copy, so handlers see the finished snapshot.
                OnUpdateState();
			}
		}

		public int PlayersCount
		{
			get { return _scoreboardState == null ? 0 : _scoreboardState.Players.Count; }
		}

		/// <summary>
		/// Compares only against teammates, the player included, and ties count as most: with kills
		/// 4, 4 and 2, both players with 4 get true.
		/// </summary>
		public bool IsMostFrags(int unitId)
		{
			var playerState = GetByUnitId(unitId);
			var frags = playerState.Kills;
			foreach (var player in _scoreboardState.Players) {
				if (playerState.Team != player.Team) {
					continue;
				}

				if (player.Kills > frags) {
					return false;
				}
			}
			return true;
		}

		public bool IsMostPickups(int unitId)
		{
			var playerState = GetByUnitId(unitId);
			var pickups = playerState.Items.Count;
			// Zero pickups is never counted as most, even when every teammate also has none.
			if (pickups == 0) {
				return false;
			}

			foreach (var player in _scoreboardState.Players) {
				if (playerState.Team != player.Team) {
					continue;
				}

				if (player.Items.Count > pickups) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the first player with the id, or null when none matches.
		/// </summary>
		private ScoreboardPlayerState GetByUnitId(int unitId)
		{
			foreach (var player in _scoreboardState.Players) {
				if (player.UnitId == unitId) {
					return player;
				}
			}
			return null;
		}

		public int GetFrags(int unitId)
		{
			if (_scoreboardState == null) {
				return 0;
			}
			var state = GetByUnitId(unitId);
			return state == null ? 0 : state.Kills;
		}

		public int GetDeaths(int unitId)
		{
			if (_scoreboardState == null) {
				return 0;
			}
			var state = GetByUnitId(unitId);
			return state == null ? 0 : state.Deaths;
		}

		public int GetScore(int unitId)
		{
			if (_scoreboardState == null) {
				return 0;
			}
			var state = GetByUnitId(unitId);
			// Here the score is the number of items the unit holds, not its kills.
			return state == null ? 0 : state.Items.Count;
		}

		public Team GetTeam(int unitId)
		{
			if (_scoreboardState == null) {
				return Team.None;
			}
			var state = GetByUnitId(unitId);
			return state == null ? Team.None : state.Team;
		}

		public int GetTeamFrags(Team team)
		{
			var sum = 0;
			foreach (var player in _scoreboardState.Players) {
				if (player.Team == team) {
					sum += player.Kills;
				}
			}
			return sum;
		}

		public int GetTeamItemsCount(Team team)
		{
			var sum = 0;
			if (_scoreboardState == null) {
				return 0;
			}
			foreach (var player in _scoreboardState.Players) {
				if (player.Team == team) {
					sum += player.Items.Count;
				}
			}
			return sum;
		}

		public int GetTeamScore(Team team)
		{
			if (GameModePicker.GameMode == GameMode.TeamDeathmatch) {
				return GetTeamFrags(team);
			} else {
				return GetTeamItemsCount(team);
			}
		}

		public bool IsPlayerTeamWon()
		{
			return PhotonNetwork.player.GetTeam() == GetWinner();
		}

		/// <summary>
		/// Equal scores give Team.None, so on a draw IsPlayerTeamWon is true only for a player
		/// whose team is None.
		/// </summary>
		private Team GetWinner()
		{
			if (_scoreboardState.AlphaScore > _scoreboardState.BetaScore) {
				return Team.Alpha;
			}
			if (_scoreboardState.BetaScore > _scoreboardState.AlphaScore) {
				return Team.Beta;
			}
			return Team.None;
		}
	}
}
