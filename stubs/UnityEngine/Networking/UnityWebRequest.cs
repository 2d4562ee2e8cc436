// Stands in for the Unity engine (UnityEngine.Networking): real HTTP through System.Net.Http, file reads for file paths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly string m_url;
        readonly string m_method;
        readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
        readonly Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly CancellationTokenSource m_cts = new CancellationTokenSource();
        readonly AsyncOperation m_op = new AsyncOperation();
        volatile bool m_done;

        public UnityWebRequest(string url) : this(url, "GET") { }
        public UnityWebRequest(string url, string method) { m_url = url; m_method = method; }

        public static UnityWebRequest Get(string url) { return new UnityWebRequest(url) { downloadHandler = new DownloadHandlerBuffer() }; }
        public static UnityWebRequest Head(string url) { return new UnityWebRequest(url, "HEAD"); }

        public UploadHandlerRaw uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public int timeout { get; set; }
        public bool isDone { get { return m_done; } }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public long responseCode { get; private set; }

        public void SetRequestHeader(string name, string value) { m_headers[name] = value; }

        public string GetResponseHeader(string name)
        {
            string value;
            return m_done && m_responseHeaders.TryGetValue(name, out value) ? value : null;
        }

        public AsyncOperation SendWebRequest()
        {
            Task.Run(Run);
            return m_op;
        }

        async Task Run()
        {
            try
            {
                byte[] data;
                if (!m_url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !m_url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    data = File.ReadAllBytes(m_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(m_url).LocalPath : m_url);
                    responseCode = 200;
                }
                else
                {
                    if (timeout > 0) m_cts.CancelAfter(timeout * 1000);
                    var msg = new HttpRequestMessage(new HttpMethod(m_method), m_url);
                    if (uploadHandler != null) msg.Content = new ByteArrayContent(uploadHandler.data);
                    foreach (var h in m_headers)
                        if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                            msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (var resp = await s_client.SendAsync(msg, m_cts.Token))
                    {
                        foreach (var h in resp.Headers) m_responseHeaders[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in resp.Content.Headers) m_responseHeaders[h.Key] = string.Join(", ", h.Value);
                        data = await resp.Content.ReadAsByteArrayAsync(m_cts.Token);
                        responseCode = (long)resp.StatusCode;
                        if (isHttpError) error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                    }
                }
                if (downloadHandler != null) downloadHandler.m_data = data;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = m_cts.IsCancellationRequested ? "Request timeout" : e.Message;
            }
            m_done = true;
            m_op.isDone = true;
        }

        public void Dispose() { m_cts.Cancel(); }
    }

    public class UploadHandlerRaw
    {
        public readonly byte[] data;
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        internal byte[] m_data = new byte[0];
        public byte[] data { get { return m_data; } }
        public string text { get { return Encoding.UTF8.GetString(m_data); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    // The image is not decoded: a blank placeholder texture stands for it.
    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// readable is ignored here; in Unity it decides whether the texture's pixels can be read
        /// from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }
        /// <summary>
        /// Each read gives a new texture here; Unity's handler returns the same texture every time.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(1, 1); } }
    }
}
