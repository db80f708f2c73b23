// Stand-in for DG.Tweening.Tween, TweenCallback and LoopType (DOTween): the timeline every tween and sequence shares.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LoopType { Restart, Yoyo }

	public abstract class Tween
	{
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType;
		internal float delay, elapsedDelay;
		internal TweenCallback onComplete;
		internal UnityEngine.Object target;
		internal bool active = true;
		internal bool atEnd;
		internal float position;
		internal float sequencedPosition;
		internal Sequence sequenceParent;

		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		/// Goes to a time played after the delay, over all loops.
		internal void Goto(float to)
		{
			float from = position;
			position = to;
			Apply(from, to);
		}

		internal abstract void Apply(float from, float to);

		internal void Split(float t, out int loop, out float p)
		{
			if (duration <= 0f || t >= FullDuration) { loop = loops > 0 ? loops - 1 : 0; p = duration; return; }
			loop = (int)(t / duration);
			p = t - loop * duration;
		}

		internal bool Backwards(int loop) { return loopType == LoopType.Yoyo && loop % 2 == 1; }

		/// One frame of a tween that is not inside a sequence: the delay first, then the timeline; completes at its end.
		internal void Update(float deltaTime)
		{
			// A tween whose target was destroyed is killed, as DOTween's safe mode does.
			if (!ReferenceEquals(target, null) && target == null) { Kill(); return; }
			if (elapsedDelay < delay)
			{
				elapsedDelay += deltaTime;
				if (elapsedDelay < delay) return;
				deltaTime = elapsedDelay - delay;
			}
			float to = Math.Min(position + deltaTime, FullDuration);
			// Safe mode: a tween whose getter or setter fails (a null target) is killed, silently as the default log
			// behaviour (errors only) leaves it.
			try { Goto(to); }
			catch (NullReferenceException) { Kill(); return; }
			if (active && to >= FullDuration)
			{
				active = false;
				DOTween.s_Active.Remove(this);
				Fire(onComplete);
			}
		}

		internal void Kill()
		{
			active = false;
			DOTween.s_Active.Remove(this);
		}

		internal static void Fire(TweenCallback callback)
		{
			if (callback == null) return;
			try { callback(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
