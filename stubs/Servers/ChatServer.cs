// Stand-in for the game's chat server: TCP on the shipped config's ChatIp and ChatPort, the line protocol of
// ChatClientUnity (its header comment). The first line of a connection joins a channel; each message line is relayed
// to every client of that channel, the sender included, with the sender's name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DesertWars;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Servers
{
	public sealed class ChatServer : IDisposable
	{
		private sealed class Member
		{
			public TcpClient Client;
			public StreamWriter Writer;
			public string Channel;
			public string Name;
		}

		private readonly TcpListener _listener;
		private readonly List<Member> _members = new List<Member>();
		private bool _stopped;

		private ChatServer(IPAddress ip, int port)
		{
			_listener = new TcpListener(ip, port);
			_listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			_listener.Start();
			new Thread(Accept) { IsBackground = true, Name = "ChatServer" }.Start();
		}

		/// Listens at the config's ChatIp and ChatPort until Stop.
		public static ChatServer Start()
		{
			var config = Resources.Load<DesertWarsConfig>("DesertWarsConfig");
			return new ChatServer(IPAddress.Parse(config.ChatIp), config.ChatPort);
		}

		public void Stop()
		{
			lock (_members)
			{
				if (_stopped)
					return;
				_stopped = true;
				foreach (var member in _members)
					member.Client.Close();
				_members.Clear();
			}
			_listener.Stop();
		}

		public void Dispose() { Stop(); }

		private void Accept()
		{
			try
			{
				while (true)
				{
					var client = _listener.AcceptTcpClient();
					new Thread(() => Serve(client)) { IsBackground = true, Name = "ChatServer client" }.Start();
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}

		private void Serve(TcpClient client)
		{
			Member member = null;
			try
			{
				var stream = client.GetStream();
				var reader = new StreamReader(stream, Encoding.UTF8);
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					JObject message;
					try { message = JObject.Parse(line); }
					catch (JsonException) { continue; }
					var type = (string)message["type"];
					if (member == null && type == "join")
					{
						member = new Member
						{
							Client = client,
							Writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" },
							Channel = (string)message["channel"] ?? string.Empty,
							Name = (string)message["name"] ?? (string)message["playerId"] ?? string.Empty,
						};
						lock (_members)
						{
							if (_stopped)
								break;
							_members.Add(member);
						}
					}
					else if (member != null && type == "msg")
						Relay(member, (string)message["text"] ?? string.Empty);
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			lock (_members)
				_members.Remove(member);
			client.Close();
		}

		private void Relay(Member sender, string text)
		{
			var line = new JObject { ["type"] = "msg", ["from"] = sender.Name, ["text"] = text }.ToString(Formatting.None);
			lock (_members)
			{
				foreach (var member in _members)
				{
					if (member.Channel != sender.Channel)
						continue;
					try { member.Writer.WriteLine(line); }
					catch (IOException) { member.Client.Close(); }
					catch (ObjectDisposedException) { }
				}
			}
		}
	}
}
