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
        public uint width { get; set; }
        public uint height { get; set; }
    }

    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);

        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;
        public event EventHandler started;

        VideoClip m_Clip;
        readonly float[] m_Volume = new float[8];

        public VideoSource source { get; set; }
        public VideoClip clip { get { return m_Clip; } set { if (m_Clip != value) { m_Clip = value; Stop(); } } }
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isPrepared { get; private set; }
        public double time { get; set; }
        public double length { get { return m_Clip != null ? m_Clip.length : 0; } }
        public float playbackSpeed { get; set; } = 1f;

        public void SetDirectAudioVolume(ushort trackIndex, float volume) { if (trackIndex < m_Volume.Length) m_Volume[trackIndex] = volume; }

        /// <summary>
        /// Preparation completes at once and raises prepareCompleted inside the call, and so inside
        /// Play; Unity prepares in the background and raises the event on a later frame.
        /// </summary>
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
