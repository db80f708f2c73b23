// Stand-in for DG.Tweening.ShortcutExtensions (DOTween): tweens of a Transform or AudioSource property.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return Vector(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
		}

		/// Snapping rounds the written values to whole numbers.
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.localPosition.x, x =>
			{
				var p = target.localPosition;
				p.x = snapping ? (float)Math.Round(x) : x;
				target.localPosition = p;
			}, endValue, duration);
		}

		/// <summary>
		/// DOTween gives DOLocalMove and DOLocalMoveY an optional snapping flag; these stubs have
		/// none.
		/// </summary>
		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return Float(target, () => target.localPosition.y, y =>
			{
				var p = target.localPosition;
				p.y = y;
				target.localPosition = p;
			}, endValue, duration);
		}

		/// <summary>
		/// DOTween clamps endValue to 0..1 here; this stub does not.
		/// </summary>
		public static Tweener DOFade(this AudioSource target, float endValue, float duration)
		{
			return Float(target, () => target.volume, v => target.volume = v, endValue, duration);
		}

		static Tweener Float(UnityEngine.Object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			var t = DOTween.To(getter, setter, endValue, duration);
			t.target = target;
			return t;
		}

		static Tweener Vector(UnityEngine.Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			var t = DOTween.Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f));
			t.target = target;
			return t;
		}
	}
}
