// Stand-in for DG.Tweening.Tweener (DOTween): a tween of one value from where it is when it starts to an end value.
namespace DG.Tweening
{
	public abstract class Tweener : Tween
	{
		bool m_Started;

		internal override void Apply(float from, float to)
		{
			if (!m_Started) { m_Started = true; Startup(); }
			int loop;
			float p;
			Split(to, out loop, out p);
			float f = duration > 0f ? p / duration : 1f;
			Set(Backwards(loop) ? 1f - f : f);
		}

		internal abstract void Startup();
		internal abstract void Set(float fraction);
	}
}
