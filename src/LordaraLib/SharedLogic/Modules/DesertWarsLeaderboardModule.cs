using System.Collections.Generic;
using System.Linq;
using LordaraLib.SharedLogicBase;
using S;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>The player's honor points and the league they reach (the highest whose bound they have).</summary>
	public class DesertWarsLeaderboardModule : SharedLogicModule<LeaderboardLeagueState>
	{
		public readonly ModuleEvent OnHonorPointsChanged = new ModuleEvent();

		public DesertWarsLeaderboardModule()
		{
			RegisterCommand<DesertWarsLeaderboardModule_DebugSetHonorPoints>(c => SetHonorPoints(c.honorPoints));
		}

		public int HonorPoints
		{
			get { return State.HonorPoints; }
		}

		public LeaderboardLeague League
		{
			get { return Leagues.LastOrDefault(l => l.HonorPoints <= State.HonorPoints) ?? Leagues.FirstOrDefault(); }
		}

		public float GetMinHonorPointsForLeague(LeaderboardLeague league)
		{
			return league.HonorPoints;
		}

		/// <summary>The next league's bound; for the last league, the points held when above its bound.</summary>
		public float GetMaxHonorPointForLeague(LeaderboardLeague league)
		{
			var next = GetNextLeague(league);
			return next != league ? next.HonorPoints : System.Math.Max(league.HonorPoints, State.HonorPoints);
		}

		/// <summary>The league after this one, or this one when it is the last.</summary>
		public LeaderboardLeague GetNextLeague(LeaderboardLeague league)
		{
			return Leagues.FirstOrDefault(l => l.HonorPoints > league.HonorPoints) ?? league;
		}

		private IEnumerable<LeaderboardLeague> Leagues
		{
			get { return Defs.LeaderboardLeagues.OrderBy(l => l.HonorPoints); }
		}

		private void SetHonorPoints(int honorPoints)
		{
			State.HonorPoints = honorPoints;
			OnHonorPointsChanged.Invoke();
		}
	}
}
