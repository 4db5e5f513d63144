// Stand-in for Unity (UnityEngine.Networking): UnityWebRequest making real HTTP calls with HttpClient. The answer
// is handed over on the main thread by a hidden runner's Update, which completes the request's AsyncOperation.
// Setting UNITY_URL_MAP ("from=to,from2=to2", the stand-in's hosts file): a URL starting with "from" is sent to
// "to" + the rest. Not the real engine.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        sealed class Answer { public long code; public byte[] body; public string error; }

        static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Task<Answer> task;
        UnityWebRequestAsyncOperation operation;

        public UnityWebRequest(string url) : this(url, "GET") { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public string url { get; }
        public string method { get; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        /// <summary>
        /// Jumps from 0 to 1 in this stub, unlike Unity, which raises it as the body arrives.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request can't be sent again");
            operation = new UnityWebRequestAsyncOperation();
            var msg = new HttpRequestMessage(new HttpMethod(method), MapUrl(url));
            if (uploadHandler != null) msg.Content = new ByteArrayContent(uploadHandler.data ?? Array.Empty<byte>());
            foreach (var h in headers)
                if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                { msg.Content.Headers.Remove(h.Key); msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
            int seconds = timeout;
            task = Task.Run(() => Send(msg, seconds));
            WebRequestRunner.Add(this);
            return operation;
        }

        static async Task<Answer> Send(HttpRequestMessage msg, int seconds)
        {
            using var cts = seconds > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(seconds)) : new CancellationTokenSource();
            try
            {
                using var resp = await s_Client.SendAsync(msg, cts.Token);
                var body = await resp.Content.ReadAsByteArrayAsync(cts.Token);
                int code = (int)resp.StatusCode;
                return new Answer { code = code, body = body, error = code >= 400 ? "HTTP/1.1 " + code + " " + resp.ReasonPhrase : null };
            }
            catch (OperationCanceledException) { return new Answer { error = "Request timeout" }; }
            catch (HttpRequestException e) { return new Answer { error = "Cannot connect to destination host (" + e.Message + ")" }; }
            catch (Exception e) { return new Answer { error = e.Message }; }
        }

        // Called on the main thread by the runner; true once the answer was handed over.
        internal bool Poll()
        {
            if (!task.IsCompleted) return false;
            var a = task.Result;
            responseCode = a.code;
            error = a.error;
            isNetworkError = a.code == 0;
            if (a.body != null) downloadHandler?.Receive(a.body);
            isDone = true;
            operation.Complete();
            return true;
        }

        internal static string MapUrl(string url)
        {
            var map = Environment.GetEnvironmentVariable("UNITY_URL_MAP");
            if (string.IsNullOrEmpty(map) || url == null) return url;
            foreach (var pair in map.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && url.StartsWith(pair.Substring(0, eq), StringComparison.Ordinal)) return pair.Substring(eq + 1) + url.Substring(eq);
            }
            return url;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { }
    }

    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
        internal virtual void Receive(byte[] bytes) { data = bytes; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        // No image decoding here: the answer becomes a blank placeholder texture of the PNG's size (else 100×100).
        internal override void Receive(byte[] bytes)
        {
            base.Receive(bytes);
            bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
            texture = png ? new Texture2D(BE(bytes, 16), BE(bytes, 20)) : new Texture2D(100, 100);
        }
        static int BE(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }

    sealed class WebRequestRunner : MonoBehaviour
    {
        static readonly List<UnityWebRequest> s_Pending = new List<UnityWebRequest>();
        static WebRequestRunner s_Runner;

        internal static void Add(UnityWebRequest r)
        {
            s_Pending.Add(r);
            if (s_Runner == null)
            {
                var go = new GameObject("[UnityWebRequest]");
                Object.DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<WebRequestRunner>();
            }
        }

        void Update()
        {
            foreach (var r in s_Pending.ToArray())
            {
                try { if (!r.Poll()) continue; }
                catch (Exception e) { Debug.LogException(e); }
                s_Pending.Remove(r);
            }
        }

        void OnDestroy() => s_Pending.Clear();
    }
}
