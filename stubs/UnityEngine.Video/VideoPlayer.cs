// Stand-in for UnityEngine.Video.VideoPlayer and VideoClip (Unity video module): nothing is decoded; a playing clip's time runs on the frame loop and its end fires loopPointReached.
using UnityEngine;

namespace UnityEngine.Video
{
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }

    public class VideoClip : Object
    {
        public double length { get; set; }
        public ulong frameCount { get; set; }
        public double frameRate { get; set; } = 30;
        public uint width { get; set; }
        public uint height { get; set; }
        public string originalPath { get; set; } = "";
    }

    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);

        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event ErrorEventHandler errorReceived;

        VideoClip m_Clip;
        readonly float[] m_Volume = new float[8];

        public VideoSource source { get; set; }
        public VideoClip clip { get { return m_Clip; } set { if (m_Clip != value) { m_Clip = value; Stop(); } } }
        public string url { get; set; } = "";
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isPrepared { get; private set; }
        public double time { get; set; }
        public long frame { get { return (long)(time * (m_Clip != null ? m_Clip.frameRate : 30)); } set { time = value / (m_Clip != null ? m_Clip.frameRate : 30); } }
        public ulong frameCount { get { return m_Clip != null ? m_Clip.frameCount : 0; } }
        public double length { get { return m_Clip != null ? m_Clip.length : 0; } }
        public float playbackSpeed { get; set; } = 1f;
        public VideoRenderMode renderMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Camera targetCamera { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.Direct;

        public void SetDirectAudioVolume(ushort trackIndex, float volume) { if (trackIndex < m_Volume.Length) m_Volume[trackIndex] = volume; }
        public float GetDirectAudioVolume(ushort trackIndex) { return trackIndex < m_Volume.Length ? m_Volume[trackIndex] : 0f; }

        public void Prepare()
        {
            if (isPrepared) return;
            isPrepared = true;
            prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            Prepare();
            isPaused = false;
            if (isPlaying) return;
            isPlaying = true;
            started?.Invoke(this);
        }

        public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public void Stop() { isPlaying = false; isPaused = false; isPrepared = false; time = 0; }

        // A clip with no known length (a placeholder) plays on without end.
        void Update()
        {
            if (!isPlaying || length <= 0) return;
            time += Time.deltaTime * playbackSpeed;
            if (time < length) return;
            if (isLooping) time -= length;
            else { time = length; isPlaying = false; }
            loopPointReached?.Invoke(this);
        }
    }
}
