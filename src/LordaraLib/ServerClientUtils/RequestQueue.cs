// Protocol with the profile server (stand-in: stubs/Servers):
// - HTTP POST to Config.ServerUrl + name, name being "Init", "ProcessCommandsBatch", "Promo", "Feedback" or "DeleteUser".
// - Body: LordaraLib.ServerShared.ServerRequest { PlayerId, Request } serialized with MessagePack. The one set field of
//   S.Request is the request's message: InitRequest (asks for the saved state), ProcessCommandsBatchRequest
//   { CommandBatch (the commands run since the last batch), UserProfile (the state after them, for the server to keep) },
//   UsePromo, SendFeedback, DeleteUserRequest (forget the player).
// - Answer: S.Response { ResponseCode, ServerTime (UTC), DataCollection } serialized with MessagePack;
//   DataCollection.Data is the request's own answer: for Init the saved S.UserProfile (null for a new player), for Promo
//   an S.UsePromoResponse; other requests answer none.
// One request is in flight at a time, in the order they were made; a failed one is sent again 5 s later.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using LordaraLib.ClientConfig;
using LordaraLib.ServerShared;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogicBase;
using MessagePack;
using S;
using UnityDI;
using UnityEngine;

namespace LordaraLib.ServerClientUtils
{
	/// <summary>
	/// The profile server's client: queues the player's commands and the named requests, sends them in order
	/// and calls back with the answers on the main thread (pumped by RequestQueueEventProcessor). With
	/// Config.UseLocalState the player's state is kept in a file on this machine instead, and no command goes out.
	/// </summary>
	public class RequestQueue
	{
		private const string PlayerIdKey = "PlayerId";
		private static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(5);
		private static readonly HttpClient Http = new HttpClient();

		private class Pending
		{
			public string Name;
			public Func<Request> MakeRequest;
			public Action<Response, DataCollection> Callback;
			public byte[] Body;
		}

		[Dependency] private Config _config;
		[Dependency] private SharedTime _sharedTime;
		[Dependency] private RequestQueueEventProcessor _eventProcessor;

		private readonly Queue<Pending> _queue = new Queue<Pending>();
		private Task<byte[]> _sending;
		private DateTime _retryAt;
		private CommandBatch _batch;
		private SharedLogicCore _localStateCore;
		private string _playerId;

		/// <summary>The player's id, made on the first start and kept in PlayerPrefs.</summary>
		public string PlayerId
		{
			get
			{
				if (string.IsNullOrEmpty(_playerId))
				{
					_playerId = PlayerPrefs.GetString(PlayerIdKey);
					if (string.IsNullOrEmpty(_playerId))
					{
						_playerId = Guid.NewGuid().ToString("N");
						PlayerPrefs.SetString(PlayerIdKey, _playerId);
						PlayerPrefs.Save();
					}
				}
				return _playerId;
			}
		}

		private string LocalStatePath
		{
			get { return Path.Combine(Application.persistentDataPath, "profile_" + PlayerId + ".bin"); }
		}

		public void SendRequest(string name, Request request, Action<Response, DataCollection> callback)
		{
			_queue.Enqueue(new Pending { Name = name, MakeRequest = () => request, Callback = callback });
		}

		/// <summary>
		/// Gets the player's saved state (null for a new player): from the server, or with UseLocalState from this
		/// machine, then at once.
		/// </summary>
		public void LoadState(Action<UserProfile> onLoaded)
		{
			if (_config.UseLocalState)
			{
				onLoaded(File.Exists(LocalStatePath)
					? MessagePackSerializer.Deserialize<UserProfile>(File.ReadAllBytes(LocalStatePath))
					: null);
				return;
			}

			SendRequest("Init", new Request { InitRequest = new InitRequest() }, (response, data) =>
				onLoaded(data != null && data.Data != null ? MessagePackSerializer.Deserialize<UserProfile>(data.Data) : null));
		}

		/// <summary>Queues a command that has run on the core; the next batch carries it with the core's state.</summary>
		public void Enqueue(Command command, SharedLogicCore core)
		{
			if (_config.UseLocalState)
			{
				_localStateCore = core;
				return;
			}

			if (_batch == null)
			{
				var batch = _batch = new CommandBatch();
				_queue.Enqueue(new Pending
				{
					Name = "ProcessCommandsBatch",
					MakeRequest = () =>
					{
						_batch = null;
						var state = core.SaveState();
						state.PlayerId = PlayerId;
						return new Request
						{
							ProcessCommandsBatchRequest = new ProcessCommandsBatchRequest { CommandBatch = batch, UserProfile = state }
						};
					}
				});
			}
			_batch.Commands.Add(command);
		}

		/// <summary>Saves the local state, delivers a finished answer and sends the next request. Runs every frame.</summary>
		internal void ProcessEvents()
		{
			if (_localStateCore != null)
			{
				var state = _localStateCore.SaveState();
				state.PlayerId = PlayerId;
				File.WriteAllBytes(LocalStatePath, MessagePackSerializer.Serialize(state));
				_localStateCore = null;
			}

			if (_sending != null)
			{
				if (!_sending.IsCompleted)
					return;
				var sent = _sending;
				_sending = null;
				Response response = null;
				try
				{
					response = MessagePackSerializer.Deserialize<Response>(sent.Result);
				}
				catch (Exception e)
				{
					Debug.LogWarning("RequestQueue: " + _queue.Peek().Name + " failed, sending again: " + (e.InnerException ?? e).Message);
					_retryAt = DateTime.UtcNow + RetryDelay;
					return;
				}

				var pending = _queue.Dequeue();
				_sharedTime.SetServerTime(response.ServerTime);
				if (pending.Callback != null)
					pending.Callback(response, response.DataCollection);
			}

			if (_queue.Count == 0 || DateTime.UtcNow < _retryAt)
				return;
			var next = _queue.Peek();
			if (next.Body == null)
				next.Body = MessagePackSerializer.Serialize(new ServerRequest { PlayerId = PlayerId, Request = next.MakeRequest() });
			_sending = Post(next.Name, next.Body);
		}

		private async Task<byte[]> Post(string name, byte[] body)
		{
			var content = new ByteArrayContent(body);
			content.Headers.ContentType = new MediaTypeHeaderValue("application/x-msgpack");
			var answer = await Http.PostAsync(_config.ServerUrl + name, content).ConfigureAwait(false);
			answer.EnsureSuccessStatusCode();
			return await answer.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
		}
	}
}
