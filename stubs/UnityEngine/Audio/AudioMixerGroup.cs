// Stand-in for UnityEngine.Audio.AudioMixerGroup (Unity engine): a group of a mixer asset, blank here.
namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		AudioMixerGroup() { }
	}
}
