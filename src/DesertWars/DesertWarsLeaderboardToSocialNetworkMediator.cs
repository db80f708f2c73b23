/*
 * Subclasses the leaderboard mediator and adds nothing, so all behaviour is inherited.
 */
using LordaraLib.Leaderboard;

namespace DesertWars
{
	public class DesertWarsLeaderboardToSocialNetworkMediator : LeaderboardToSocialNetworkMediator
	{
	}
}
