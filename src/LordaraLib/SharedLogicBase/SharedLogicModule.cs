using System;
using System.Collections.Generic;
using LordaraLib.SharedLogic;
using MessagePack;

namespace LordaraLib.SharedLogicBase
{
	/// <summary>
	/// Base of the modules: all of a module's state is its TState ([MessagePackObject]); it changes only in the
	/// command handlers the module registers in its constructor.
	/// </summary>
	public abstract class SharedLogicModule<TState> : ISharedLogicModule where TState : class, new()
	{
		private readonly Dictionary<Type, Func<object, object>> _commands = new Dictionary<Type, Func<object, object>>();
		private SharedLogicCore _core;

		protected TState State { get; private set; }

		protected Definitions Defs
		{
			get { return _core.Definitions; }
		}

		/// <summary>The time the running command was issued at (SharedTime.Now on the client).</summary>
		protected DateTime CommandTime
		{
			get { return _core.CommandTime; }
		}

		protected T GetModule<T>() where T : class
		{
			return _core.GetModule<T>();
		}

		protected void RegisterCommand<TCommand>(Action<TCommand> run)
		{
			_commands[typeof(TCommand)] = command =>
			{
				run((TCommand)command);
				return null;
			};
		}

		protected void RegisterCommand<TCommand, TResult>(Func<TCommand, TResult> run)
		{
			_commands[typeof(TCommand)] = command => run((TCommand)command);
		}

		/// <summary>Fills a new player's state (a new TState) from the definitions.</summary>
		protected virtual void MakeDefaultState()
		{
		}

		void ISharedLogicModule.Init(SharedLogicCore core)
		{
			_core = core;
		}

		void ISharedLogicModule.NewState()
		{
			State = new TState();
			MakeDefaultState();
		}

		byte[] ISharedLogicModule.SaveState()
		{
			return MessagePackSerializer.Serialize(State);
		}

		void ISharedLogicModule.LoadState(byte[] data)
		{
			State = MessagePackSerializer.Deserialize<TState>(data);
		}

		IEnumerable<KeyValuePair<Type, Func<object, object>>> ISharedLogicModule.Commands
		{
			get { return _commands; }
		}
	}
}
