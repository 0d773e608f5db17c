/*
 * Plays background music from a list of clips chosen by the active scene, and silences music or
 * sound effects through two AudioMixer volume parameters. Start plays the first clip and keeps the
 * object across scene loads. RefreshTrack later picks clip 0, 1 or 2 for build index 0, 1 or any
 * other. The Play-named clip methods switch only when a different clip is loaded, so calling them
 * again does not restart the track.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace Components
{
    [RequireComponent(typeof(AudioSource))]
    public class MusicManager : MonoBehaviour
    {
        /// <summary>
        /// Mixer levels in decibels, restored on unmute. The value -80 used for muting is the
        /// mixer's floor and acts as silence.
        /// </summary>
        [SerializeField]
        private float _defaultSoundValue;

        [SerializeField]
        private float _defaultMusicValue;

        [SerializeField]
        private AudioMixer _audioMixer;

        [SerializeField]
        private AudioClip[] _audioClips;

        private AudioSource _audioSource;

        private int _currentSceneIndex;

        private bool _isMusicEnabled = true;
        private bool _isSoundEnabled = true;

        private const int IndexScene = 0;
        private const int ManagementScene = 1;

        /// <summary>
        /// MuteMusic drives SoundVol and MuteSound drives SFXVol. Both names must exist as exposed
        /// parameters on _audioMixer.
        /// </summary>
        private const string SfxVol = "SFXVol";
        private const string SoundVol = "SoundVol";

        public bool IsMusicEnabled
        {
            get { return _isMusicEnabled; }
        }

        public bool IsSoundEnabled
        {
            get { return _isSoundEnabled; }
        }

        private void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
            _currentSceneIndex = GetSceneBuildIndex();
            
            if (_audioClips == null || _audioClips.Length == 0)
            {
                Debug.Log("No Audio Clips Found!");
            }
        }

        private void Start()
        {
            PlayMainTheme();
            DontDestroyOnLoad(gameObject);
        }

        public void Play(ulong delay = 0)
        {
            _audioSource.Play(delay);
        }

        public void Pause()
        {
            _audioSource.Pause();
        }

        public void Stop()
        {
            _audioSource.Stop();
        }

        /// <summary>
        /// Stopping first makes the chosen track start from the beginning even when it is the same
        /// clip.
        /// </summary>
        public void RefreshTrack()
        {
            if (_audioSource.isPlaying)
            {
                _audioSource.Stop();
            }
            PlayTrack(ChooseTrackForScene());
        }

        /// <summary>
        /// Only the mixer level changes, not _audioSource, so the track keeps playing silently and
        /// becomes audible again at its current point.
        /// </summary>
        public void MuteMusic(bool musicEnabled)
        {
            _isMusicEnabled = musicEnabled;
            if (musicEnabled)
            {
                _audioMixer.SetFloat(SoundVol, _defaultMusicValue);
            }
            else
            {
                _audioMixer.SetFloat(SoundVol, -80f);
            }
        }

        public void MuteSound(bool soundEnabled)
        {
            _isSoundEnabled = soundEnabled;
            if (soundEnabled)
            {
                _audioMixer.SetFloat(SfxVol, _defaultSoundValue);
            }
            else
            {
                _audioMixer.SetFloat(SfxVol, -80f);
            }
        }

        public void PlayMainTheme()
        {
            // A null or different clip is replaced by clip 0 and started. If clip 0 is already
            // set, it is left alone, whether or not it is playing.
            if (_audioSource.clip == null)
            {
                _audioSource.clip = _audioClips[0];
                _audioSource.Play();
            }
            else 
            if (!_audioSource.clip.Equals(_audioClips[0]))
            {
                _audioSource.clip = _audioClips[0];
                _audioSource.Play();
            }
        }

        /// <summary>
        /// Needs at least three clips, since it reads index 2.
        /// </summary>
        public void PlayInGame()
        {
            if (_audioSource.clip == null)
            {
                _audioSource.clip = _audioClips[2];
                _audioSource.Play();
            }
            else
            if (!_audioSource.clip.Equals(_audioClips[2]))
            {
                _audioSource.clip = _audioClips[2];
                _audioSource.Play();
            }
        }

        public void PlayLounge()
        {
            if (_audioSource.clip == null)
            {
                _audioSource.clip = _audioClips[1];
                _audioSource.Play();
            }
            else if (!_audioSource.clip.Equals(_audioClips[1]))
            {
                _audioSource.clip = _audioClips[1];
                _audioSource.Play();
            }
        }

        private AudioClip ChooseTrackForScene()
        {
            if (_audioClips == null || _audioClips.Length == 0)
            {
                return null;
            }
            var currentSceneIndex = GetSceneBuildIndex();
            // Example: build index 1 gives clip 1, while 2 or any higher index gives clip 2.
            if (currentSceneIndex == IndexScene)
            {
                return _audioClips[0];
            }

            if (currentSceneIndex == ManagementScene)
            {
                return _audioClips[1];
            }

            return _audioClips[2];
        }

        private void PlayTrack(AudioClip choosedTrackForScene)
        {
            // A null clip is logged but is still assigned and played.
            if (choosedTrackForScene == null)
            {
                Debug.Log("Track not found");
            }

            _audioSource.clip = choosedTrackForScene;
            _audioSource.Play();
        }

        private static int GetSceneBuildIndex()
        {
            return SceneManager.GetActiveScene().buildIndex;
        }
    }
}
