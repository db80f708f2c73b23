using System.Collections.Generic;

namespace DesertWars
{
	/// <summary>
	/// The names shown for the match's units (a human's unit id is its Photon player id). A unit without a registered
	/// name is the local player's under its nickname, else nameless.
	/// </summary>
	public class NamesHolderRegistry
	{
		private readonly Dictionary<int, string> _names = new Dictionary<int, string>();

		public void RegisterUnit(int unitId, string name)
		{
			_names[unitId] = name;
		}

		public void UnregisterUnit(int unitId)
		{
			_names.Remove(unitId);
		}

		public string GetUnitName(int unitId)
		{
			string name;
			if (_names.TryGetValue(unitId, out name))
				return name;
			return PhotonNetwork.player != null && PhotonNetwork.player.ID == unitId ? PhotonNetwork.playerName : string.Empty;
		}
	}
}
