// Stand-in for UnityEngine.AudioSource (Unity engine): its clip and volume are kept; no sound is played.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		/// Serialized so that an authored source has a clip, as one made in the editor does.
		[SerializeField] AudioClip m_Clip;
		float m_Volume = 1f;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
	}
}
