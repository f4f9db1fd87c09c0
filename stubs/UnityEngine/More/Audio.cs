// Stand-in for UnityEngine (Unity is not rebuilt): AudioClip, AudioSource, AudioListener and UnityEngine.Audio's
// AudioMixer and AudioMixerGroup. No sound is made: a played clip counts as playing for its length in real time
// (clips without art are 0 long, so they end at once); the mixer keeps the values set on it.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }

        /// <summary>Any exposed parameter name is taken; the value is kept.</summary>
        public bool SetFloat(string name, float value)
        {
            if (name == null) return false;
            _values[name] = value;
            return true;
        }

        /// <summary>The value last set (0 dB, the exposed default, when never set).</summary>
        public bool GetFloat(string name, out float value)
        {
            value = 0f;
            if (name == null) return false;
            if (_values.TryGetValue(name, out var v)) value = v;
            return true;
        }

        public bool ClearFloat(string name) => name != null && _values.Remove(name);

        /// <summary>
        /// Always empty here, whatever the path; Unity returns the mixer's groups that match the
        /// sub-path.
        /// </summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => new AudioMixerGroup[0];
    }

    public enum AudioMixerUpdateMode { Normal = 0, UnscaledTime = 1 }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

    public sealed class AudioClip : Object
    {
        private AudioClip() { name = string.Empty; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? samples / (float)frequency : 0f;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public bool preloadAudioData => true;

        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;
        /// <summary>
        /// Reports success but leaves the array untouched; Unity copies the clip's samples into it.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples) => true;
        public bool SetData(float[] data, int offsetSamples) => true;
    }

    public class AudioBehaviour : Behaviour
    {
    }

    public sealed class AudioListener : AudioBehaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : AudioBehaviour
    {
        private bool _playing;
        private bool _paused;
        private float _startedAt;
        private float _pausedAt;
        private float _offset;
        private float _volume = 1f;

        public AudioClip clip { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool bypassEffects { get; set; }
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;

        private float Length => clip != null ? clip.length : 0f;
        private float Speed => Mathf.Abs(pitch) > 0f ? Mathf.Abs(pitch) : 0f;

        private float Elapsed => _offset + ((_paused ? _pausedAt : Time.unscaledTime) - _startedAt) * Speed;

        /// <summary>Playing from Play until the clip's length has run out (never runs out when it loops).</summary>
        public bool isPlaying
        {
            get
            {
                if (!_playing || _paused) return false;
                float elapsed = Elapsed;
                if (elapsed < 0f) return true; // delayed start still pending
                if (loop) return Length > 0f;
                if (elapsed < Length) return true;
                _playing = false;
                return false;
            }
        }

        /// <summary>Playback position in seconds within the clip.</summary>
        public float time
        {
            get
            {
                if (!_playing) return 0f;
                float e = Elapsed;
                if (e <= 0f || Length <= 0f) return 0f;
                return loop ? e % Length : Mathf.Min(e, Length);
            }
            set
            {
                _offset = value;
                _startedAt = Time.unscaledTime;
                _pausedAt = _startedAt;
            }
        }

        public int timeSamples
        {
            get => clip != null ? (int)(time * clip.frequency) : 0;
            set { if (clip != null && clip.frequency > 0) time = value / (float)clip.frequency; }
        }

        public void Play()
        {
            _playing = clip != null;
            _paused = false;
            _offset = 0f;
            _startedAt = Time.unscaledTime;
        }

        public void Play(ulong delay) => PlayDelayed(delay / 44100f);

        public void PlayDelayed(float delay)
        {
            Play();
            _offset = -Mathf.Max(0f, delay) * Speed;
        }

        /// <summary>
        /// Starts at once, ignoring the requested time; Unity starts playback at that time on the
        /// audio DSP clock.
        /// </summary>
        public void PlayScheduled(double time) => Play();

        /// <summary>
        /// Plays nothing here and leaves isPlaying unchanged; Unity plays the clip once on this
        /// source, scaled by volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        /// <summary>
        /// Does nothing here; Unity creates a temporary source at the position, plays the clip and
        /// then removes the source.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _offset = 0f;
        }

        public void Pause()
        {
            if (!_playing || _paused) return;
            _paused = true;
            _pausedAt = Time.unscaledTime;
        }

        public void UnPause()
        {
            if (!_paused) return;
            _paused = false;
            _startedAt += Time.unscaledTime - _pausedAt;
        }
    }
}
