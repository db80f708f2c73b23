/*
 * Applies saved volume preferences once at start. The "Sounds" and "Music" values go to the
 * exposed mixer parameters, with a missing key reading as 0. The MasterAudio master level falls
 * back to full volume, 1.
 */
using UnityEngine;
using UnityEngine.Audio;
using DarkTonic.MasterAudio;

namespace DesertWars
{
    public class AudioMixerSettingsLoader : MonoBehaviour
    {
        [SerializeField] private AudioMixer _audioMixer;

        private void Start()
        {
            _audioMixer.SetFloat("Sounds", PlayerPrefs.GetFloat("Sounds"));
            _audioMixer.SetFloat("Music", PlayerPrefs.GetFloat("Music"));
            MasterAudio.MasterVolumeLevel = PlayerPrefs.GetFloat("SoundsNormalized", 1f);
        }
    }
}
