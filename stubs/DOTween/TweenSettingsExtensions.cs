// Stand-in for DG.Tweening.TweenSettingsExtensions (DOTween): delay, loops, callbacks and sequence building.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		/// Loops of -1 play forever; 0 counts as 1. Ignored once the tween is inside a sequence.
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			if (t.sequenceParent == null) t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (t.sequenceParent == null) t.loopType = loopType;
			return t.SetLoops(loops);
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			s.Insert(s.duration, t);
			return s;
		}

		public static Sequence Insert(this Sequence s, float atPosition, Tween t)
		{
			s.Insert(atPosition, t);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.AppendInterval(interval);
			return s;
		}
	}
}
