/*
 * Typed event lists for zero to three arguments, all built the same way. Subscribe and Unsubscribe
 * edit a handler list. Invoke, internal to the assembly, calls each handler through
 * ModuleEventCall.Run, so one failing handler doesn't stop the rest. Subscribing the same delegate
 * twice runs it twice; Unsubscribe removes only its first match and ignores a delegate that was
 * never added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LordaraLib.SharedLogicBase
{
	/// <summary>
	/// A module's event: handlers subscribe and unsubscribe; the module raises it after a command changed its
	/// state. A handler that throws is logged and the others still run.
	/// </summary>
	public class ModuleEvent
	{
		private readonly List<Action> _handlers = new List<Action>();

		public void Subscribe(Action handler)
		{
			_handlers.Add(handler);
		}

		public void Unsubscribe(Action handler)
		{
			_handlers.Remove(handler);
		}

		internal void Invoke()
		{
			// Iterates a snapshot, so a handler may subscribe or unsubscribe during the call
			// without breaking the loop. A handler added now first runs on the next Invoke, and
			// one removed now still runs this time.
			foreach (var handler in _handlers.ToArray())
				ModuleEventCall.Run(() => handler());
		}
	}

	public class ModuleEvent<T>
	{
		private readonly List<Action<T>> _handlers = new List<Action<T>>();

		public void Subscribe(Action<T> handler)
		{
			_handlers.Add(handler);
		}

		public void Unsubscribe(Action<T> handler)
		{
			_handlers.Remove(handler);
		}

		internal void Invoke(T arg)
		{
			foreach (var handler in _handlers.ToArray())
				ModuleEventCall.Run(() => handler(arg));
		}
	}

	public class ModuleEvent<T1, T2>
	{
		private readonly List<Action<T1, T2>> _handlers = new List<Action<T1, T2>>();

		public void Subscribe(Action<T1, T2> handler)
		{
			_handlers.Add(handler);
		}

		public void Unsubscribe(Action<T1, T2> handler)
		{
			_handlers.Remove(handler);
		}

		internal void Invoke(T1 arg1, T2 arg2)
		{
			foreach (var handler in _handlers.ToArray())
				ModuleEventCall.Run(() => handler(arg1, arg2));
		}
	}

	public class ModuleEvent<T1, T2, T3>
	{
		private readonly List<Action<T1, T2, T3>> _handlers = new List<Action<T1, T2, T3>>();

		public void Subscribe(Action<T1, T2, T3> handler)
		{
			_handlers.Add(handler);
		}

		public void Unsubscribe(Action<T1, T2, T3> handler)
		{
			_handlers.Remove(handler);
		}

		internal void Invoke(T1 arg1, T2 arg2, T3 arg3)
		{
			foreach (var handler in _handlers.ToArray())
				ModuleEventCall.Run(() => handler(arg1, arg2, arg3));
		}
	}

	internal static class ModuleEventCall
	{
		public static void Run(Action call)
		{
			try
			{
				call();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
