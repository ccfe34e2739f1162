// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (GET over HttpClient on a background task; the frame that polls it waits for the answer, so it ends on the frame clock; logged "[web] ...") and its download handler.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal volatile byte[] bytes;
        public byte[] data => bytes;
        public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);
        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        internal Task task;

        public override bool isDone
        {
            get
            {
                if (base.isDone) return true;
                task.Wait();
                base.isDone = true;
                var r = webRequest;
                Engine.Write($"[web] {r.method} {r.url}: " + (r.isNetworkError ? "network error: " + r.error : r.responseCode + (r.error != null ? " " + r.error : "")));
                return true;
            }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request here times out after ten seconds, where Unity's requests have no timeout
        /// until the timeout property is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        volatile bool done, networkError;
        volatile string err;
        long code;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone => done;
        public bool isNetworkError => networkError;
        public bool isHttpError => done && !networkError && code >= 400;
        public string error => err;
        public long responseCode => System.Threading.Interlocked.Read(ref code);

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        /// <summary>
        /// Calling this a second time sends the request again here, where Unity throws because a
        /// request can be sent only once.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            Engine.Write($"[web] {method} {url}");
            op.task = Task.Run(async () =>
            {
                try
                {
                    using var req = new HttpRequestMessage(new HttpMethod(method), url);
                    foreach (var h in headers) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using var res = await client.SendAsync(req);
                    var body = await res.Content.ReadAsByteArrayAsync();
                    System.Threading.Interlocked.Exchange(ref code, (long)res.StatusCode);
                    if (downloadHandler != null) downloadHandler.bytes = body;
                    if (code >= 400) err = "HTTP/1.1 " + code + " " + res.ReasonPhrase;
                }
                catch (Exception e)
                {
                    networkError = true;
                    err = e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message;
                }
                done = true;
            });
            return op;
        }

        public void Dispose() { }
    }
}
