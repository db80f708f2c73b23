using LordaraLib.ClientConfig;

namespace DesertWars
{
	/// <summary>
	/// The game's settings asset.
	/// </summary>
	public class DesertWarsConfig : Config
	{
		public bool DisableTutorial;
		/// <summary>Sent as the room property "version"; only equal versions meet.</summary>
		public string PhotonServerVersion;
		public string ChatIp;
		public int ChatPort;
		public string ChatChannelName;
	}
}
