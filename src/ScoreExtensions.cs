/*
 * Reads and writes a player's score as a Photon custom property under the key
 * PunPlayerScores.PlayerScoreProp.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public static class ScoreExtensions
{
    public static void SetScore(this PhotonPlayer player, int newScore)
    {
        Hashtable scoreProp = new Hashtable();
        scoreProp[PunPlayerScores.PlayerScoreProp] = newScore;
        player.SetCustomProperties(scoreProp);
    }

    public static void AddScore(this PhotonPlayer player, int scoreToAddToCurrent)
    {
        // Adds to the value read from the player's current properties and writes back the total,
        // e.g. 5 plus 3 stores 8.
        int current = player.GetScore();
        current = current + scoreToAddToCurrent;

        Hashtable scoreProp = new Hashtable();
        scoreProp[PunPlayerScores.PlayerScoreProp] = current;
        player.SetCustomProperties(scoreProp);
    }

    public static int GetScore(this PhotonPlayer player)
    {
        object score;
        if (player.CustomProperties.TryGetValue(PunPlayerScores.PlayerScoreProp, out score))
        {
            return (int)score;
        }

        // A player with no score property counts as 0.
        return 0;
    }
}
