// Stand-in for DG.Tweening.DOTween (DOTween): creates tweens and sequences, which play at once, and keeps the live ones.
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public static class DOTween
	{
		internal static readonly List<Tween> s_Active = new List<Tween>();

		public static Sequence Sequence() { return Add(new Sequence()); }

		/// <summary>
		/// Both overloads ease linearly in this stub, unlike DOTween, whose default ease is
		/// OutQuad.
		/// </summary>
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f));
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return Add(new TweenerCore<int>(getter, setter, endValue, duration, (a, b, f) => (int)System.Math.Round(a + (b - a) * (double)f)));
		}

		internal static T Add<T>(T tween) where T : Tween
		{
			DOTweenComponent.Create();
			s_Active.Add(tween);
			return tween;
		}

		internal static void Update(float deltaTime)
		{
			foreach (var tween in s_Active.ToArray())
				if (tween.active) tween.Update(deltaTime);
		}
	}
}
