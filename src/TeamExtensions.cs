using DesertWars;
using LordaraLib.SharedLogic;
using TestPlugins.DesertWars.Protobuff;
using UnityDI;
using UnityEngine;

/// <summary>Collection of extension methods for PUN classes.</summary>
public static class TeamExtensions
{
    private static ScoreboardStateHolder _scoreboardStateHolder;

    /// <summary>
    /// Attempts to read the player's Team value.
    /// </summary>
    /// <returns> Team from the scoreboard state.</returns>
    public static Team GetTeam(this PhotonPlayer player)
    {
        // Resolved on the first call and cached in a static field. Later calls keep using that
        // same holder.
        if (_scoreboardStateHolder == null)
            _scoreboardStateHolder = ContainerHolder.Container.Resolve<ScoreboardStateHolder>();
        return _scoreboardStateHolder.GetTeam(player.ID);
    }
}
