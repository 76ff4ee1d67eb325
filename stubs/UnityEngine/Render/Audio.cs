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
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public AudioClipLoadType loadType => AudioClipLoadType.DecompressOnLoad;
        public bool preloadAudioData => true;
        public bool loadInBackground => false;
        public bool ambisonic => false;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;

        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback)
            => Create(name, lengthSamples, channels, frequency, stream);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
            => Create(name, lengthSamples, channels, frequency, stream);
        public bool GetData(float[] d, int offsetSamples)
        {
            if (data == null) { Array.Clear(d, 0, d.Length); return true; }
            int start = offsetSamples * channels;
            for (int i = 0; i < d.Length; i++) d[i] = start + i < data.Length ? data[start + i] : 0f;
            return true;
        }
        public bool SetData(float[] d, int offsetSamples)
        {
            if (data == null) data = new float[samples * channels];
            int start = offsetSamples * channels;
            for (int i = 0; i < d.Length && start + i < data.Length; i++) data[start + i] = d[i];
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float started_at, paused_time;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }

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
        public int timeSamples { get => clip != null ? (int)(time * clip.frequency) : 0; set { if (clip != null) time = (float)value / clip.frequency; } }

        public void Play() { if (clip == null) return; playing = true; paused = false; started_at = Time.unscaledTime; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayScheduled(double time) => Play();
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing && !paused) { paused_time = time; paused = true; } }
        public void UnPause() { if (paused) { paused = false; started_at = Time.unscaledTime - paused_time / Math.Max(Math.Abs(pitch), 0.0001f); } }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
        public void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples, 0, samples.Length);
    }

    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public static void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
    }
}
