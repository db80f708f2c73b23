using System;
using System.Collections.Generic;
using LordaraLib.SharedLogic;

namespace LordaraLib.SharedLogicBase
{
	/// <summary>
	/// A shared-logic module as SharedLogicCore drives it: its state saves and loads whole, and it runs the
	/// command messages it registered.
	/// </summary>
	public interface ISharedLogicModule
	{
		void Init(SharedLogicCore core);

		/// <summary>Gives the module a new player's first state.</summary>
		void NewState();

		byte[] SaveState();

		void LoadState(byte[] data);

		/// <summary>The command message types the module runs, each with its handler (which returns the result).</summary>
		IEnumerable<KeyValuePair<Type, Func<object, object>>> Commands { get; }
	}
}
