// Stand-in for UnityEngine.WWW and WWWForm: real HTTP through HttpClient and the http_proxy setting.
// Never done in the frame the request was made in; at the first look after it, the answer is awaited,
// so runs are repeatable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Sends a real GET, or a POST when body data is given, through an HttpClient shared per proxy
    /// value with a 30 s timeout, and turns the answer into body, headers and error once, on the
    /// first read of any result after the starting frame.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();
        readonly Task<HttpResponseMessage> request;
        readonly int startFrame;
        byte[] body;
        string failure;
        Dictionary<string, string> headers;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            startFrame = Time.frameCount;
            HttpRequestMessage msg = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) msg.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (KeyValuePair<string, string> h in headers)
                    if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                        msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            request = Client().SendAsync(msg);
        }

        /// <summary>One client per http_proxy value, read when the request is made.</summary>
        static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
            lock (clients)
            {
                HttpClient c;
                if (!clients.TryGetValue(proxy, out c))
                {
                    HttpClientHandler handler = new HttpClientHandler();
                    if (proxy != "")
                    {
                        handler.Proxy = new WebProxy(proxy);
                        handler.UseProxy = true;
                    }
                    clients[proxy] = c = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
                }
                return c;
            }
        }

        /// <summary>
        /// After the starting frame the first read blocks until the response or failure is in,
        /// where Unity's isDone returns false while the download is still running.
        /// </summary>
        public bool isDone
        {
            get
            {
                if (Time.frameCount == startFrame) return false;
                Finish();
                return true;
            }
        }

        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { Finish(); return failure; } }
        public byte[] bytes { get { Finish(); return body ?? new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders { get { Finish(); return headers ?? new Dictionary<string, string>(); } }

        void Finish()
        {
            if (headers != null || failure != null) return;
            try
            {
                HttpResponseMessage r = request.GetAwaiter().GetResult();
                body = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                headers["STATUS"] = "HTTP/" + r.Version + " " + (int)r.StatusCode + " " + r.ReasonPhrase;
                foreach (KeyValuePair<string, IEnumerable<string>> h in r.Headers) headers[h.Key] = string.Join(", ", h.Value);
                foreach (KeyValuePair<string, IEnumerable<string>> h in r.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
                if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e)
            {
                Exception inner = e.InnerException ?? e;
                failure = inner is TaskCanceledException ? "Request timeout" : inner.Message;
                if (failure == null) failure = "Unknown error";
                headers = headers ?? new Dictionary<string, string>();
            }
        }
    }

    public class WWWForm
    {
        readonly string boundary = "----UnityForm" + Guid.NewGuid().ToString("N");
        readonly MemoryStream body = new MemoryStream();

        public void AddField(string fieldName, string value)
        {
            Part("Content-Disposition: form-data; name=\"" + fieldName + "\"\r\n\r\n", Encoding.UTF8.GetBytes(value ?? ""));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            Part("Content-Disposition: form-data; name=\"" + fieldName + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n", contents);
        }

        void Part(string head, byte[] content)
        {
            byte[] h = Encoding.UTF8.GetBytes("--" + boundary + "\r\n" + head);
            body.Write(h, 0, h.Length);
            body.Write(content, 0, content.Length);
            body.Write(new byte[] { 13, 10 }, 0, 2);
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "multipart/form-data; boundary=" + boundary } }; }
        }

        public byte[] data
        {
            get
            {
                MemoryStream all = new MemoryStream();
                body.WriteTo(all);
                byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
                all.Write(end, 0, end.Length);
                return all.ToArray();
            }
        }
    }
}
