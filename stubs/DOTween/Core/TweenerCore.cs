// Stand-in for DG.Tweening.Core.TweenerCore (DOTween): the tweener of a value of type T, read and written through
// a getter and a setter, eased linearly.
using System;

namespace DG.Tweening.Core
{
	internal sealed class TweenerCore<T> : Tweener
	{
		readonly DOGetter<T> m_Getter;
		readonly DOSetter<T> m_Setter;
		readonly T m_End;
		readonly Func<T, T, float, T> m_Lerp;
		T m_Start;

		internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			m_Getter = getter;
			m_Setter = setter;
			m_End = endValue;
			m_Lerp = lerp;
			this.duration = duration;
		}

		internal override void Startup() { m_Start = m_Getter(); }
		internal override void Set(float fraction) { m_Setter(m_Lerp(m_Start, m_End, fraction)); }
	}
}
