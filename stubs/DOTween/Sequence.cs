// Stand-in for DG.Tweening.Sequence (DOTween): tweens placed on one timeline, played, looped and killed together.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		readonly List<Tween> m_Children = new List<Tween>();

		internal Sequence() { }

		/// The tween's own delay moves its place on the timeline; it no longer plays by itself.
		internal void Insert(float atPosition, Tween t)
		{
			DOTween.s_Active.Remove(t);
			t.sequenceParent = this;
			t.sequencedPosition = atPosition + t.delay;
			t.delay = t.elapsedDelay = 0f;
			if (t.loops < 0) t.loops = 1;
			m_Children.Add(t);
			duration = Math.Max(duration, t.sequencedPosition + t.FullDuration);
		}

		internal void AppendInterval(float interval) { duration += interval; }

		/// Crossing into a new loop finishes the old one; a restarting loop rewinds its tweens to their start values.
		internal override void Apply(float from, float to)
		{
			int loopFrom, loopTo;
			float pFrom, pTo;
			Split(from, out loopFrom, out pFrom);
			Split(to, out loopTo, out pTo);
			if (loopTo != loopFrom)
			{
				Move(At(loopFrom, pFrom), At(loopFrom, duration));
				if (loopType == LoopType.Restart) Move(duration, 0f);
				pFrom = 0f;
			}
			Move(At(loopTo, pFrom), At(loopTo, pTo));
		}

		float At(int loop, float p) { return Backwards(loop) ? duration - p : p; }

		void Move(float a, float b)
		{
			bool forward = a <= b;
			for (int n = 0; n < m_Children.Count; n++)
			{
				if (!active) return;
				var t = m_Children[forward ? n : m_Children.Count - 1 - n];
				float start = t.sequencedPosition, end = start + t.FullDuration;
				if (forward ? start > b || end < a : start > a || end < b) continue;
				float local = Math.Max(0f, Math.Min(b - start, t.FullDuration));
				t.Goto(local);
				bool done = forward && local >= t.FullDuration;
				if (done && !t.atEnd) Fire(t.onComplete);
				t.atEnd = done;
			}
		}
	}
}
