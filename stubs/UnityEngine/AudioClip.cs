// Stand-in for UnityEngine.AudioClip (Unity engine): a sound asset, blank here.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		AudioClip() { }
	}
}
