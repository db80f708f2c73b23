using System;
using System.IO;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogicClient;
using MessagePack;
using Newtonsoft.Json.Linq;
using S;
using UnityDI;
using UnityEngine;

namespace DesertWars.Tests.SharedLogic
{
	/// <summary>A new player's shared logic, run through SharedLogicCommand as the game runs it (no profile server).</summary>
	public abstract class SharedLogicTest
	{
		private static Definitions _definitions;

		protected readonly SharedLogicCore Core;
		protected readonly SharedTime Time;

		protected SharedLogicTest()
		{
			Engine.Reset();
			ContainerHolder.Container = new Container();
			Core = new SharedLogicCore(Defs, null);
			ContainerHolder.Container.RegisterCustom(() => Core);
			ContainerHolder.Container.RegisterUnitySingleton<SharedTime>();
			ContainerHolder.Container.RegisterUnitySingleton<CommandProcessor>();
			Time = ContainerHolder.Container.Resolve<SharedTime>();
		}

		protected static Definitions Defs
		{
			get
			{
				if (_definitions == null)
				{
					var json = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "DefinitionsContainer.json")));
					_definitions = json["_definitions"].ToObject<Definitions>();
					_definitions.OnAfterDeserialize();
				}
				return _definitions;
			}
		}

		protected T Module<T>() where T : class
		{
			return Core.GetModule<T>();
		}

		/// <summary>Moves the shared time on.</summary>
		protected void Advance(TimeSpan span)
		{
			Time.SetServerTime(Time.Now + span);
		}

		/// <summary>The state as the next start loads it: serialized and read into a new core.</summary>
		protected SharedLogicCore Restart()
		{
			var bytes = MessagePackSerializer.Serialize(Core.SaveState());
			return new SharedLogicCore(Defs, MessagePackSerializer.Deserialize<UserProfile>(bytes));
		}
	}
}
