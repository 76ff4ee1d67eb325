// Stand-in for UnityEngine.Networking.UnityWebRequestMultimedia and DownloadHandlerAudioClip (Unity engine): the bytes
// are fetched (file or HTTP) but not decoded; the clip is a blank AudioClip named after the file.
using System.IO;

namespace UnityEngine.Networking
{
    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest(uri, "GET", new DownloadHandlerAudioClip(uri, audioType));
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string uri;
        public AudioType audioType { get; }
        public AudioClip audioClip { get; private set; }

        public DownloadHandlerAudioClip(string uri, AudioType audioType) { this.uri = uri; this.audioType = audioType; }

        internal override void ReceiveData(byte[] bytes, string url)
        {
            base.ReceiveData(bytes, url);
            var path = System.Uri.TryCreate(uri, System.UriKind.Absolute, out var u) ? System.Uri.UnescapeDataString(u.AbsolutePath) : uri;
            audioClip = AudioClip.Create(Path.GetFileNameWithoutExtension(path), 1, 1, 44100, false);
        }

        // Null when the request failed (its error says why).
        public static AudioClip GetContent(UnityWebRequest www) =>
            www.result == UnityWebRequest.Result.Success ? (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip : null;
    }
}
