// Stand-in for DG.Tweening.TweenExtensions (DOTween): control of a created tween.
namespace DG.Tweening
{
	public static class TweenExtensions
	{
		/// Tweens play from their creation (DOTween's default autoPlay) and nothing here pauses them.
		public static T Play<T>(this T t) where T : Tween { return t; }

		/// Stops the tween where it is: it does not complete and its OnComplete does not fire.
		public static void Kill(this Tween t) { if (t.active) t.Kill(); }

		/// Whether the tween still plays (neither complete nor killed).
		public static bool IsActive(this Tween t) { return t.active; }
	}
}
