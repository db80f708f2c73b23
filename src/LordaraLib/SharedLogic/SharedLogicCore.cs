using System;
using System.Collections.Generic;
using System.Linq;
using LordaraLib.SharedLogicBase;
using S;
using UnityEngine;

namespace LordaraLib.SharedLogic
{
	/// <summary>
	/// Holds every module (each ISharedLogicModule class of this assembly, one instance) and the player's state
	/// in them, and runs the command messages they registered. Made once per start from the definitions and the
	/// saved profile (null for a new player, whose state comes from the definitions).
	/// </summary>
	public class SharedLogicCore : ISharedLogic
	{
		private readonly Dictionary<Type, ISharedLogicModule> _modules = new Dictionary<Type, ISharedLogicModule>();
		private readonly Dictionary<Type, Func<object, object>> _commands = new Dictionary<Type, Func<object, object>>();

		public SharedLogicCore(Definitions definitions, UserProfile profile)
		{
			Definitions = definitions;
			var moduleTypes = typeof(SharedLogicCore).Assembly.GetTypes()
				.Where(t => !t.IsAbstract && !t.IsInterface && typeof(ISharedLogicModule).IsAssignableFrom(t));
			foreach (var type in moduleTypes)
			{
				var module = (ISharedLogicModule)Activator.CreateInstance(type);
				module.Init(this);
				_modules[type] = module;
				foreach (var command in module.Commands)
					_commands[command.Key] = command.Value;
			}

			foreach (var pair in _modules)
			{
				byte[] data;
				if (profile != null && profile.Modules != null && profile.Modules.TryGetValue(pair.Key.Name, out data))
					pair.Value.LoadState(data);
				else
					pair.Value.NewState();
			}
		}

		public Definitions Definitions { get; private set; }

		/// <summary>The time of the command being run.</summary>
		public DateTime CommandTime { get; private set; }

		public T GetModule<T>() where T : class
		{
			ISharedLogicModule module;
			return _modules.TryGetValue(typeof(T), out module) ? (T)module : null;
		}

		/// <summary>Runs the command on the module that registered its type, at the given time; returns its result.</summary>
		public TResult Process<TResult, TCommand>(TCommand command, DateTime time)
		{
			Func<object, object> run;
			if (!_commands.TryGetValue(typeof(TCommand), out run))
			{
				Debug.LogError("SharedLogicCore: no module runs " + typeof(TCommand).Name);
				return default(TResult);
			}

			CommandTime = time;
			var result = run(command);
			return result == null ? default(TResult) : (TResult)result;
		}

		/// <summary>The whole state, each module's under its class name.</summary>
		public UserProfile SaveState()
		{
			var profile = new UserProfile();
			foreach (var pair in _modules)
				profile.Modules[pair.Key.Name] = pair.Value.SaveState();
			return profile;
		}
	}
}
