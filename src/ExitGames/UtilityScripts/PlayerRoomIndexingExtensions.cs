using UnityEngine;
using ExitGames.Client.Photon;
using ExitGames.UtilityScripts;


namespace ExitGames.UtilityScripts{
    /// <summary>Extension's final goal is to allow you to get the player's room index easily.</summary>
    public static class PlayerRoomIndexingExtensions{
        /// <summary>Use this method to quickly get the player's room index (not his actor number!)</summary>
        /// <returns>number from 0 to room.PlayerCount-1. returns -1 if something went wrong</returns>
        public static int GetRoomIndex(this PhotonPlayer player){
            // Returns -1 instead of throwing, so callers must handle -1 as "no index".
            if( PlayerRoomIndexing.instance == null){
                Debug.LogError("Missing PlayerRoomIndexing Component in Scene");
                return -1;
            }
            return PlayerRoomIndexing.instance.GetRoomIndex(player);
        }
    }
}
