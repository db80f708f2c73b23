using System;
using MessagePack;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The link to the match server, the room's plug-in. A client message goes to the room as event ClientMessageCode,
	/// a server message comes from it as event ServerMessageCode; both carry the MessagePack-serialized message.
	/// </summary>
	public class PhotonServerInterface : MonoBehaviour
	{
		private const byte ClientMessageCode = 101;
		private const byte ServerMessageCode = 102;

		public event Action<DesertWarsServerMessage> OnServerMessage;

		public static void SendMessageToServer(DesertWarsClientMessage message)
		{
			PhotonNetwork.RaiseEvent(ClientMessageCode, MessagePackSerializer.Serialize(message), true, null);
		}

		private void Awake()
		{
			PhotonNetwork.OnEventCall += OnEvent;
		}

		private void OnDestroy()
		{
			PhotonNetwork.OnEventCall -= OnEvent;
		}

		private void OnEvent(byte eventCode, object content, int senderId)
		{
			if (eventCode != ServerMessageCode)
				return;
			var message = MessagePackSerializer.Deserialize<DesertWarsServerMessage>((byte[])content);
			if (OnServerMessage != null)
				OnServerMessage(message);
		}
	}
}
