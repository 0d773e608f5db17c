// Stand-in for Unity's audio (AudioClip, AudioSource, UnityEngine.Audio.AudioMixer): nothing
// sounds; a source records what it plays, and counts as playing until the clip's length has gone
// by in unscaled time (for ever when looping).
using System.Collections.Generic;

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

        /// <summary>How many times Play and PlayOneShot started a clip; for the host and tests.</summary>
        [field: System.NonSerialized]
        public int PlayCount { get; private set; }

        /// <summary>The clip the last Play or PlayOneShot started.</summary>
        [field: System.NonSerialized]
        public AudioClip LastPlayed { get; private set; }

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
            Started(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }
            _oneShotsEnd = Mathf.Max(_oneShotsEnd, Time.unscaledTime + clip.length);
            Started(clip);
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

        private void Started(AudioClip started)
        {
            PlayCount++;
            LastPlayed = started;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the exposed parameters that are set on it.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return _values.TryGetValue(name, out value);
        }
    }
}
