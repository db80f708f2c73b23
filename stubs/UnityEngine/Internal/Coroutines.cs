// Part of the Unity engine stand-in: coroutines and Invoke, resumed by the frame loop as Unity resumes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Internal
{
	internal static class Coroutines
	{
		sealed class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator root;
			public string methodName;
			public Coroutine handle;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public bool done;
			public int resumeFrame;
			public float resumeTime = -1f;
			public Routine waitRoutine;
			public AsyncOperation waitOperation;
		}

		sealed class Invocation { public MonoBehaviour owner; public string methodName; public float due; }

		static readonly List<Routine> s_Routines = new List<Routine>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();

		internal static void Reset() { s_Routines.Clear(); s_Invokes.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			// A null routine returns null here; Unity's StartCoroutine(IEnumerator) throws a
			// NullReferenceException for it instead.
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var r = new Routine { owner = owner, root = routine, methodName = methodName, handle = new Coroutine() };
			r.stack.Push(routine);
			s_Routines.Add(r);
			Advance(r);
			return r.handle;
		}

		static void Advance(Routine r)
		{
			while (!r.done)
			{
				var top = r.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					r.done = true;
					return;
				}
				if (r.done) return;
				if (!moved)
				{
					r.stack.Pop();
					if (r.stack.Count == 0) r.done = true;
					continue;
				}
				var current = top.Current;
				var wait = current as WaitForSeconds;
				var nested = current as IEnumerator;
				var coroutine = current as Coroutine;
				var operation = current as AsyncOperation;
				if (nested != null) { r.stack.Push(nested); continue; }
				if (wait != null) r.resumeTime = Time.time + wait.m_Seconds;
				else if (coroutine != null) r.waitRoutine = s_Routines.FirstOrDefault(x => x.handle == coroutine);
				else if (operation != null) r.waitOperation = operation;
				else r.resumeFrame = Time.frameCount + 1;
				return;
			}
		}

		static bool Ready(Routine r)
		{
			if (r.resumeTime >= 0f) return Time.time >= r.resumeTime;
			if (r.waitRoutine != null) return r.waitRoutine.done;
			if (r.waitOperation != null) return r.waitOperation.isDone;
			return Time.frameCount >= r.resumeFrame;
		}

		internal static void Tick()
		{
			foreach (var inv in s_Invokes.Where(i => i.due <= Time.time).ToArray())
			{
				s_Invokes.Remove(inv);
				if (!inv.owner.m_Destroyed) Lifecycle.InvokeMessage(inv.owner, inv.methodName);
			}
			foreach (var r in s_Routines.ToArray())
			{
				if (r.done || !Ready(r)) continue;
				r.resumeTime = -1f; r.waitRoutine = null; r.waitOperation = null;
				Advance(r);
			}
			s_Routines.RemoveAll(r => r.done);
		}

		internal static void Stop(MonoBehaviour owner, Coroutine handle)
		{
			foreach (var r in s_Routines) if (r.owner == owner && r.handle == handle && handle != null) r.done = true;
		}
		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var r in s_Routines) if (r.owner == owner && ReferenceEquals(r.root, routine)) r.done = true;
		}
		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (var r in s_Routines) if (r.owner == owner && r.methodName == methodName) r.done = true;
		}
		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (var r in s_Routines) if (ReferenceEquals(r.owner, owner)) r.done = true;
			s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && owner.m_Destroyed);
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float time)
		{
			s_Invokes.Add(new Invocation { owner = owner, methodName = methodName, due = Time.time + time });
		}
	}
}
