// Stand-in for the game's profile server behind RequestQueue: HTTP at the shipped config's ServerUrl, the protocol in
// RequestQueue's header comment. It keeps each player's state as the client reports it (it does not rerun the game's
// rules) in a folder, so that the next start loads it, and answers the named requests: "Promo" from the codes the
// host added (each once per player), "Feedback" (accepted), "DeleteUser" (the stored state is dropped).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using DesertWars;
using LordaraLib.ServerShared;
using MessagePack;
using S;
using UnityEngine;

namespace Servers
{
	public sealed class ProfileServer : IDisposable
	{
		private static readonly Regex SafePlayerId = new Regex("^[A-Za-z0-9_-]+$");

		private readonly HttpListener _listener = new HttpListener();
		private readonly string _folder;
		private readonly Dictionary<string, UsePromoResponse> _promoCodes = new Dictionary<string, UsePromoResponse>();
		private readonly object _lock = new object();

		private ProfileServer(string url, string dataFolder)
		{
			_folder = dataFolder;
			Directory.CreateDirectory(dataFolder);
			_listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
			_listener.Start();
			new Thread(Listen) { IsBackground = true, Name = "ProfileServer" }.Start();
		}

		/// Listens at the config's ServerUrl until Stop; the players' states are kept in dataFolder.
		public static ProfileServer Start(string dataFolder)
		{
			var config = Resources.Load<DesertWarsConfig>("DesertWarsConfig");
			return new ProfileServer(config.ServerUrl, dataFolder);
		}

		/// A promo code the server accepts: the gift is the function (a reward's ItemType) and its parameter, as PromoModule reads them.
		public void AddPromoCode(string code, string function, string parameter)
		{
			lock (_lock)
				_promoCodes[code] = new UsePromoResponse { PromoCode = code, Function = function, Parameter = parameter };
		}

		public void Stop()
		{
			if (_listener.IsListening)
				_listener.Close();
		}

		public void Dispose() { Stop(); }

		private void Listen()
		{
			try
			{
				while (true)
				{
					var context = _listener.GetContext();
					ThreadPool.QueueUserWorkItem(_ => Serve(context));
				}
			}
			catch (HttpListenerException) { }
			catch (ObjectDisposedException) { }
			catch (InvalidOperationException) { }
		}

		private void Serve(HttpListenerContext context)
		{
			try
			{
				var name = context.Request.Url.AbsolutePath.Substring(context.Request.Url.AbsolutePath.LastIndexOf('/') + 1);
				ServerRequest request;
				try
				{
					request = MessagePackSerializer.Deserialize<ServerRequest>(ReadAll(context.Request.InputStream));
				}
				catch (MessagePackSerializationException)
				{
					request = null;
				}
				if (context.Request.HttpMethod != "POST" || request == null || request.Request == null
					|| request.PlayerId == null || !SafePlayerId.IsMatch(request.PlayerId))
				{
					context.Response.StatusCode = 400;
					return;
				}
				byte[] data;
				bool known;
				lock (_lock)
					known = Answer(name, request.PlayerId, request.Request, out data);
				if (!known)
				{
					context.Response.StatusCode = 404;
					return;
				}
				var body = MessagePackSerializer.Serialize(new Response
				{
					ResponseCode = ResponseCode.Ok,
					ServerTime = DateTime.UtcNow,
					DataCollection = data == null ? null : new DataCollection { Data = data },
				});
				context.Response.ContentType = "application/x-msgpack";
				context.Response.OutputStream.Write(body, 0, body.Length);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("ProfileServer: " + e);
				context.Response.StatusCode = 500;
			}
			finally
			{
				try { context.Response.Close(); }
				catch (Exception) { }
			}
		}

		/// The answer's data for the named request (null: none); false for a name the server does not know.
		private bool Answer(string name, string playerId, Request request, out byte[] data)
		{
			data = null;
			var profilePath = Path.Combine(_folder, playerId + ".profile");
			var promoPath = Path.Combine(_folder, playerId + ".promo");
			switch (name)
			{
				case "Init":
					if (File.Exists(profilePath))
						data = File.ReadAllBytes(profilePath);
					return true;
				case "ProcessCommandsBatch":
					var batch = request.ProcessCommandsBatchRequest;
					if (batch != null && batch.UserProfile != null)
						File.WriteAllBytes(profilePath, MessagePackSerializer.Serialize(batch.UserProfile));
					return true;
				case "Promo":
					data = MessagePackSerializer.Serialize(UsePromo(request.UsePromo == null ? null : request.UsePromo.Promo, promoPath));
					return true;
				case "Feedback":
					return true;
				case "DeleteUser":
					File.Delete(profilePath);
					File.Delete(promoPath);
					return true;
				default:
					return false;
			}
		}

		private UsePromoResponse UsePromo(string code, string promoPath)
		{
			UsePromoResponse promo;
			if (code == null || !_promoCodes.TryGetValue(code, out promo))
				return new UsePromoResponse { PromoResponseCode = PromoCodeResponseCode.NotFounded, PromoCode = code };
			var used = File.Exists(promoPath) ? File.ReadAllLines(promoPath) : new string[0];
			if (used.Contains(code))
				return new UsePromoResponse { PromoResponseCode = PromoCodeResponseCode.AlreadyActivated, PromoCode = code };
			File.AppendAllLines(promoPath, new[] { code });
			return new UsePromoResponse
			{
				PromoResponseCode = PromoCodeResponseCode.Activated,
				PromoCode = code,
				Function = promo.Function,
				Parameter = promo.Parameter,
			};
		}

		private static byte[] ReadAll(Stream stream)
		{
			using (var memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}
	}
}
