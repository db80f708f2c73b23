/*
 * Maps a PhotonView id to a unit id: ids above MAX_VIEW_IDS are integer-divided by it, and the
 * rest are returned unchanged.
 */
namespace DesertWars
{
	public class UnitIdUtils
	{
		public static int GetUnitId(int photonViewId)
		{
			if(photonViewId > PhotonNetwork.MAX_VIEW_IDS)
			{
				return photonViewId/PhotonNetwork.MAX_VIEW_IDS;
			}
			else
			{
				return photonViewId;
			}
		}
	}
}
