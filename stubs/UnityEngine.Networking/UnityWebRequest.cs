// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): real HTTP(S) through HttpClient on a Task, and
// file:// urls or local paths read from disk; the async operation reports done once the Task has ended.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        /// <summary>
        /// The stub has no SetRequestHeader, unlike Unity, so nothing public fills this and
        /// requests go out with no added headers.
        /// </summary>
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityWebRequestAsyncOperation operation;
        volatile bool finished;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => finished;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler) : this(url, method) { this.downloadHandler = downloadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer());
        public string GetResponseHeader(string name) => responseHeaders.TryGetValue(name, out var v) ? v : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns the same operation here, while Unity throws
            // InvalidOperationException when a request that was already sent is sent again.
            if (operation != null) return operation;
            operation = new UnityWebRequestAsyncOperation(this);
            // A file is read at once (it does not wait on the frame loop's speed); HTTP runs on a Task.
            if (LocalPath(url) != null) _ = Run(); else Task.Run(Run);
            return operation;
        }

        async Task Run()
        {
            try
            {
                string path = LocalPath(url);
                if (path != null)
                {
                    if (!File.Exists(path)) Fail(Result.ConnectionError, "Cannot connect to destination host");
                    else { SetData(File.ReadAllBytes(path)); responseCode = 200; result = Result.Success; }
                    return;
                }
                using var cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
                using var msg = new HttpRequestMessage(new HttpMethod(method), url);
                foreach (var h in requestHeaders) msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var rsp = await client.SendAsync(msg, cts.Token).ConfigureAwait(false);
                foreach (var h in rsp.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                foreach (var h in rsp.Content.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                responseCode = (long)rsp.StatusCode;
                SetData(await rsp.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false));
                if (rsp.IsSuccessStatusCode) result = Result.Success;
                else Fail(Result.ProtocolError, "HTTP/1.1 " + responseCode + " " + rsp.ReasonPhrase);
            }
            catch (OperationCanceledException) { Fail(Result.ConnectionError, "Request timeout"); }
            catch (HttpRequestException e) { Fail(Result.ConnectionError, "Cannot resolve destination host: " + e.Message); }
            catch (Exception e) { Fail(Result.ConnectionError, e.Message); }
            finally { finished = true; }
        }

        static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsFile) return uri.LocalPath;
            return Path.IsPathRooted(url) ? url : null;
        }

        void SetData(byte[] data) { downloadHandler?.ReceiveData(data, url); }

        void Fail(Result r, string message)
        {
            result = r;
            error = message;
        }

        /// <summary>
        /// Empty here, so handlers are not disposed; Unity's Dispose frees the native request and,
        /// by default, its download and upload handlers.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

        public override bool isDone
        {
            get
            {
                if (!base.isDone && webRequest.isDone) Complete();
                return base.isDone;
            }
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => data == null ? "" : System.Text.Encoding.UTF8.GetString(data);
        internal virtual void ReceiveData(byte[] bytes, string url) { data = bytes; }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }
}
