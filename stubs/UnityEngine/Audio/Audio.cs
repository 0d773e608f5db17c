// Stand-in for Unity's audio (AudioClip, AudioSource, UnityEngine.Audio.AudioMixer): nothing
// sounds; a source counts as playing until the clip's length has gone by in unscaled time (for
// ever when looping); the mixer takes its settings and keeps none.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length = 0f)
        {
            this.name = name;
            this.length = length;
        }

        /// <summary>Seconds.</summary>
        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        // A copy made by Instantiate starts silent.
        [System.NonSerialized]
        private bool _playing;

        [System.NonSerialized]
        private bool _paused;

        [System.NonSerialized]
        private float _startTime;

        [System.NonSerialized]
        private float _oneShotsEnd;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (_paused)
                {
                    return false;
                }
                float now = Time.unscaledTime;
                return (_playing && clip != null && (loop || now - _startTime < clip.length)) || now < _oneShotsEnd;
            }
        }

        public void Play()
        {
            Play(0);
        }

        /// <summary>Plays clip from its start after delay samples (at 44.1 kHz).</summary>
        public void Play(ulong delay)
        {
            if (clip == null)
            {
                return;
            }
            _playing = true;
            _paused = false;
            _startTime = Time.unscaledTime + delay / 44100f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }
            _oneShotsEnd = Mathf.Max(_oneShotsEnd, Time.unscaledTime + clip.length);
        }

        public void Pause()
        {
            _paused = true;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _oneShotsEnd = 0f;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Takes any exposed parameter that is set on it; nothing reads one back.</summary>
    public class AudioMixer : Object
    {
        public bool SetFloat(string name, float value)
        {
            return true;
        }
    }
}
