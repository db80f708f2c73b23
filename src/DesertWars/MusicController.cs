using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DesertWars
{
    public class MusicController : MonoBehaviour 
    {
        [SerializeField] private AudioSource _menuMusic;
        [SerializeField] private AudioSource[] _battleMusic;

        private Tweener _tweener;
        private AudioSource currentMusic;

        private void Start()
        {
            // The handler is called once by hand because the subscription alone does not fire for
            // the scene that is already active.
            SceneManager.activeSceneChanged += SceneManagerOnActiveSceneChanged;
            SceneManagerOnActiveSceneChanged(SceneManager.GetActiveScene(), SceneManager.GetActiveScene());
        }

        private void SceneManagerOnActiveSceneChanged(Scene previous, Scene scene)
        {
            // Kills the running fade-in; a pending fade-out still turns its old track off.
            KillTweener();
            // Menu music starts only in "Main" and only if it is not already enabled, so a repeat
            // call does not restart it.
            if (!_menuMusic.enabled && scene.name == "Main")
            {
                PlayMenuMusic();
            }
        }

        public void PlayMenuMusic()
        {
            StopMusic();
            // A track picked again keeps playing: its fade-out just started is killed.
            if (currentMusic == _menuMusic) KillTweener();
            currentMusic = _menuMusic;
            currentMusic.enabled = true;
            _tweener = currentMusic.DOFade(1f, 1f);
        }
        
        public void PlayRandomBattleMusic()
        {
            StopMusic();
            
            // Random.Range with int bounds excludes the maximum, so every index of the array can
            // be picked. An empty array throws.
            AudioSource music = _battleMusic[Random.Range(0, _battleMusic.Length)];
            if (music == currentMusic) KillTweener();
            currentMusic = music;
            currentMusic.enabled = true;
            _tweener = currentMusic.DOFade(1f, 1f);
        }

        public void StopMusic()
        {
            // The source is captured locally so the completion callback disables the old track
            // even after currentMusic is reassigned, unless it was picked again meanwhile.
            AudioSource music = currentMusic;
            // Nothing has played yet on the first start.
            if (music == null) return;
            _tweener = music
                .DOFade(0f, 1f)
                .OnComplete(() => { if (music != currentMusic) music.enabled = false; });
        }
        
        private void KillTweener()
        {
            if (_tweener != null)
            {
                _tweener.Kill();
                _tweener = null;
            }
        }
    }
}
