// Stand-in for UnityEngine.AnimationClip (Unity engine): a clip asset without curves; it lasts one second.
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		internal const float Length = 1f;

		bool m_Legacy;

		public AnimationClip() { }

		public bool legacy { get { return m_Legacy; } set { m_Legacy = value; } }
	}
}
