// Stand-in for ExitGames.UtilityScripts.PlayerRoomIndexing (Photon PUN classic utility script): a scene component
// giving each player of the room an index from 0 to PlayerCount-1, in the order of their actor numbers.
using System.Linq;

namespace ExitGames.UtilityScripts
{
	public class PlayerRoomIndexing : Photon.PunBehaviour
	{
		public static PlayerRoomIndexing instance;

		void Awake() { instance = this; }

		/// -1 outside a room or for a player not in it.
		public int GetRoomIndex(PhotonPlayer player)
		{
			var room = PhotonNetwork.room;
			if (room == null || player == null) return -1;
			return room.m_Players.OrderBy(p => p.ID).ToList().IndexOf(player);
		}
	}
}
