// Chat protocol: TCP to the chat server (the config's ChatIp and ChatPort), UTF-8, one JSON object per
// line ("\n"-terminated).
//   client -> server  {"type":"join","channel":"<channel>","playerId":"<player id>","name":"<player name>"}
//                     the first line of a connection: joins the channel
//   client -> server  {"type":"msg","text":"<text>"}
//                     a message to the channel
//   server -> client  {"type":"msg","from":"<sender's name>","text":"<text>"}
//                     every message sent to the channel, the client's own included
// Lines of other types are ignored. Closing the connection leaves the channel.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace LordaraLib.ChatClient
{
	/// <summary>
	/// The chat client. It connects and reads on a background thread; its events are raised on the main
	/// thread, from Update. A connection that fails or drops raises OnDisconnected (a failed attempt after a
	/// short pause, so a caller that reconnects at once does not hammer the server); Disconnect raises nothing.
	/// </summary>
	public class ChatClientUnity : MonoBehaviour
	{
		private const int RetryPauseMs = 2000;

		private readonly ConcurrentQueue<Posted> _mainThread = new ConcurrentQueue<Posted>();
		private readonly object _lock = new object();
		private string _playerName;
		private string _ip;
		private int _port;
		private int _session;
		private TcpClient _client;
		private StreamWriter _writer;

		public bool Inited { get; private set; }
		public ChatClientLidgren.STATE State { get; private set; }

		public event Action OnInit;
		public event Action OnConnected;
		public event Action OnDisconnected;
		public event Action<string, string> OnReceiveMessage;

		private struct Posted
		{
			public int Session;
			public Action Action;
		}

		private void Awake()
		{
			Inited = true;
			if (OnInit != null)
				OnInit();
		}

		public void Init(string playerName, string ip, int port)
		{
			_playerName = playerName;
			_ip = ip;
			_port = port;
		}

		/// <summary>Connects and joins the channel, unless connected or connecting already.</summary>
		public void Connect(string channel, object playerId)
		{
			if (State != ChatClientLidgren.STATE.DISCONNECTED)
				return;
			State = ChatClientLidgren.STATE.CONNECTING;
			var join = new JObject
			{
				["type"] = "join",
				["channel"] = channel,
				["playerId"] = Convert.ToString(playerId),
				["name"] = _playerName,
			}.ToString(Formatting.None);
			int session;
			lock (_lock)
				session = ++_session;
			var ip = _ip;
			var port = _port;
			new Thread(() => Run(session, ip, port, join)) { IsBackground = true, Name = "Chat" }.Start();
		}

		public void SendChatMessage(string text, Action<bool> done)
		{
			var sent = false;
			if (State == ChatClientLidgren.STATE.CONNECTED)
			{
				var line = new JObject { ["type"] = "msg", ["text"] = text }.ToString(Formatting.None);
				try
				{
					lock (_lock)
					{
						if (_writer != null)
						{
							_writer.WriteLine(line);
							sent = true;
						}
					}
				}
				catch (Exception e)
				{
					Debug.LogWarning("Chat: send failed: " + e.Message);
				}
			}
			if (done != null)
				done(sent);
		}

		public void Disconnect()
		{
			lock (_lock)
			{
				_session++;
				Close();
			}
			State = ChatClientLidgren.STATE.DISCONNECTED;
		}

		private void Update()
		{
			Posted item;
			while (_mainThread.TryDequeue(out item))
			{
				int session;
				lock (_lock)
					session = _session;
				if (item.Session == session)
					item.Action();
			}
		}

		private void OnDestroy()
		{
			Disconnect();
		}

		private void Run(int session, string ip, int port, string join)
		{
			var connected = false;
			try
			{
				var client = new TcpClient();
				client.Connect(ip, port);
				var stream = client.GetStream();
				var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
				lock (_lock)
				{
					if (session != _session)
					{
						client.Close();
						return;
					}
					_client = client;
					_writer = writer;
					writer.WriteLine(join);
				}
				connected = true;
				Post(session, () =>
				{
					State = ChatClientLidgren.STATE.CONNECTED;
					if (OnConnected != null)
						OnConnected();
				});

				var reader = new StreamReader(stream, Encoding.UTF8);
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					var message = JObject.Parse(line);
					if ((string)message["type"] != "msg")
						continue;
					var from = (string)message["from"];
					var text = (string)message["text"];
					Post(session, () =>
					{
						if (OnReceiveMessage != null)
							OnReceiveMessage(from, text);
					});
				}
			}
			catch (Exception e)
			{
				Post(session, () => Debug.LogWarning("Chat: " + e.Message));
			}

			if (!connected)
				Thread.Sleep(RetryPauseMs);
			Post(session, () =>
			{
				lock (_lock)
					Close();
				State = ChatClientLidgren.STATE.DISCONNECTED;
				if (OnDisconnected != null)
					OnDisconnected();
			});
		}

		private void Post(int session, Action action)
		{
			_mainThread.Enqueue(new Posted { Session = session, Action = action });
		}

		private void Close()
		{
			if (_client != null)
				_client.Close();
			_client = null;
			_writer = null;
		}
	}
}
