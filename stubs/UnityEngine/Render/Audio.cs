// Stand-in for UnityEngine.AudioSource, AudioClip, AudioListener (Unity engine): silent; they hold their state and keep time.
using System;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
    public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }

    public sealed class AudioClip : Object
    {
        float[] data;
        public AudioClip() { }
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        /// <summary>
        /// The callbacks are dropped here; Unity calls the reader callback to fill the clip's data.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback)
            => Create(name, lengthSamples, channels, frequency, stream);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
            => Create(name, lengthSamples, channels, frequency, stream);
    }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float started_at, paused_time;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float spread { get; set; }

        // Playing lasts the clip's length (forever when looping); a clip of no length plays until stopped.
        public bool isPlaying
        {
            get
            {
                if (!playing || paused) return false;
                if (!loop && clip != null && clip.length > 0f && Time.unscaledTime - started_at >= clip.length / Math.Max(Math.Abs(pitch), 0.0001f)) playing = false;
                return playing;
            }
        }
        public float time
        {
            get
            {
                if (!playing) return 0f;
                float t = paused ? paused_time : (Time.unscaledTime - started_at) * Math.Abs(pitch);
                float len = clip != null ? clip.length : 0f;
                return len > 0f ? (loop ? t % len : Math.Min(t, len)) : t;
            }
            set { started_at = Time.unscaledTime - value / Math.Max(Math.Abs(pitch), 0.0001f); paused_time = value; }
        }

        public void Play() { if (clip == null) return; playing = true; paused = false; started_at = Time.unscaledTime; }
        /// <summary>
        /// The delay is ignored here; Unity starts playback after that many samples at 44.1 kHz.
        /// </summary>
        public void Play(ulong delay) => Play();
        /// <summary>
        /// Does nothing here; Unity plays the clip once alongside whatever the source is already
        /// playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { playing = false; paused = false; }
    }

    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public class AudioListener : Behaviour
    {
    }
}
