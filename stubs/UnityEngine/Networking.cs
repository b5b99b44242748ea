// Stand-in for the Unity engine: WWW and UnityEngine.Networking.UnityWebRequest. Only hosts of this machine are reached.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    /// <summary>Sends a request for real when the host is this machine (localhost, 127.x, ::1); any other host
    /// fails as an unreachable network does, without anything being sent.</summary>
    internal static class HttpGate
    {
        /// <summary>
        /// Redirects are not followed here (AllowAutoRedirect is false), so a 3xx response comes
        /// back as the result, unlike Unity, which follows redirects by default.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(60) };

        internal static bool IsLocal(string url)
        {
            Uri u;
            if (!Uri.TryCreate(url, UriKind.Absolute, out u)) return false;
            if (u.Scheme != "http" && u.Scheme != "https") return false;
            string host = u.Host.Trim('[', ']');
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)) return true;
            IPAddress ip;
            return IPAddress.TryParse(host, out ip) && IPAddress.IsLoopback(ip);
        }

        internal sealed class Result
        {
            public string Error;
            public bool NetworkError;
            public long Code;
            public byte[] Data = new byte[0];
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
        }

        internal static Task<Result> Send(string method, string url, byte[] body, string contentType, Dictionary<string, string> headers, CancellationToken ct)
        {
            // In this stub, any host other than localhost or a loopback address fails at once as a
            // network error and nothing is sent, unlike Unity, which sends the request to any
            // host.
            if (!IsLocal(url))
            {
                return Task.FromResult(new Result { Error = "Cannot resolve destination host", NetworkError = true, Code = 0 });
            }
            return SendLocal(method, url, body, contentType, headers, ct);
        }

        static async Task<Result> SendLocal(string method, string url, byte[] body, string contentType, Dictionary<string, string> headers, CancellationToken ct)
        {
            Result r = new Result();
            try
            {
                using (HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (body != null)
                    {
                        req.Content = new ByteArrayContent(body);
                        if (contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    if (headers != null)
                        foreach (var kv in headers)
                            if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null)
                                req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    using (HttpResponseMessage resp = await s_Client.SendAsync(req, ct).ConfigureAwait(false))
                    {
                        r.Code = (long)resp.StatusCode;
                        r.Data = await resp.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
                        foreach (var h in resp.Headers) r.Headers[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in resp.Content.Headers) r.Headers[h.Key] = string.Join(", ", h.Value);
                        if (r.Code >= 400) r.Error = "HTTP/1.1 " + r.Code + " " + resp.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException) { r.Error = "Request aborted"; r.NetworkError = true; }
            catch (HttpRequestException e) { r.Error = e.InnerException != null ? e.InnerException.Message : e.Message; r.NetworkError = true; }
            catch (Exception e) { r.Error = e.Message; r.NetworkError = true; }
            return r;
        }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;

        public byte[] data { get { return m_Data; } }
        public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        internal readonly string m_Url;
        internal readonly string m_Version;
        AssetBundle m_Bundle;

        /// <summary>
        /// The crc argument is ignored in this stub, unlike Unity, which checks the downloaded
        /// bundle against a nonzero CRC.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { m_Url = url; }
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { m_Url = url; m_Version = hash.ToString(); }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_Data != null && isDone)
                {
                    m_Bundle = AssetBundle.FromBytes(m_Data, m_Url);
                    if (m_Version != null) Caching.MarkAsCached(m_Url, m_Version);
                }
                return m_Bundle;
            }
        }

        /// <summary>The downloaded bundle, or null when the request failed.</summary>
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            if (www == null || !www.isDone || www.isNetworkError || www.isHttpError) return null;
            DownloadHandlerAssetBundle h = www.downloadHandler as DownloadHandlerAssetBundle;
            return h != null ? h.assetBundle : null;
        }
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public string contentType { get; set; }
        public byte[] data { get { return m_Data; } }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest m_Request;
        internal UnityWebRequestAsyncOperation() { }
        public UnityWebRequest webRequest { get { return m_Request; } }
        public override bool isDone { get { return m_Request.isDone; } }
        /// <summary>
        /// Progress in this stub is only 0 or 1, unlike Unity, which reports partial progress while
        /// the transfer runs.
        /// </summary>
        public override float progress { get { return m_Request.isDone ? 1f : 0f; } }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        volatile bool m_Done;
        HttpGate.Result m_Result;
        CancellationTokenSource m_Cancel;
        UnityWebRequestAsyncOperation m_Operation;

        public UnityWebRequest() { method = kHttpVerbGET; }
        public UnityWebRequest(string url) : this() { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        /// <summary>
        /// Setting this has no effect in this stub, unlike Unity, where it changes how the request
        /// body is sent.
        /// </summary>
        public bool chunkedTransfer { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }

        public static UnityWebRequest Post(string uri, string postData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(WWW.EscapeURL(postData ?? ""))));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData != null ? formData.data : new byte[0]));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }

        public static UnityWebRequest GetAssetBundle(string uri) { return GetAssetBundle(uri, 0u); }
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null); }
        /// <summary>
        /// The version argument is ignored in this stub, unlike Unity, which uses it to look the
        /// bundle up in the cache.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null); }
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, hash, crc), null); }

        public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }
        public string GetResponseHeader(string name)
        {
            if (m_Result == null) return null;
            foreach (var kv in m_Result.Headers) if (string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase)) return kv.Value;
            return null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) return m_Operation;
            m_Operation = new UnityWebRequestAsyncOperation();
            m_Operation.m_Request = this;
            m_Cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            byte[] body = uploadHandler != null ? uploadHandler.data : null;
            string ct = uploadHandler != null ? uploadHandler.contentType : null;
            Task<HttpGate.Result> t = HttpGate.Send(method ?? kHttpVerbGET, url, body, ct, new Dictionary<string, string>(m_Headers), m_Cancel.Token);
            t.ContinueWith(done =>
            {
                HttpGate.Result r = done.IsFaulted || done.IsCanceled ? new HttpGate.Result { Error = "Request failed", NetworkError = true } : done.Result;
                m_Result = r;
                if (downloadHandler != null) { downloadHandler.m_Data = r.Data; downloadHandler.isDone = true; }
                m_Done = true;
                UnityWebRequestAsyncOperation op = m_Operation;
                Engine.RunOnMainThread(() => op.Complete());
            }, TaskScheduler.Default);
            return m_Operation;
        }

        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        public void Abort() { if (m_Cancel != null) m_Cancel.Cancel(); }

        public bool isDone { get { return m_Done; } }
        public bool isNetworkError { get { return m_Done && m_Result.NetworkError; } }
        public bool isHttpError { get { return m_Done && !m_Result.NetworkError && m_Result.Code >= 400; } }
        public string error { get { return m_Done ? m_Result.Error : null; } }
        public long responseCode { get { return m_Done ? m_Result.Code : -1; } }
        public float downloadProgress { get { return m_Done ? 1f : m_Operation != null ? 0f : -1f; } }
        public float uploadProgress { get { return m_Done ? 1f : m_Operation != null ? 0f : -1f; } }
        public ulong downloadedBytes { get { return m_Done ? (ulong)m_Result.Data.Length : 0UL; } }

        public static string EscapeURL(string s) { return WWW.EscapeURL(s); }
        public static string UnEscapeURL(string s) { return WWW.UnEscapeURL(s); }

        public void Dispose()
        {
            if (m_Cancel != null && !m_Done) m_Cancel.Cancel();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
        }
    }
}

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public Dictionary<string, string> headers { get { return m_Headers; } }

        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (var kv in m_Fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(WWW.EscapeURL(kv.Key)).Append('=').Append(WWW.EscapeURL(kv.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    /// <summary>A request started by the constructor (GET, or POST with a form or bytes); yield it to wait for it.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_Request;

        public WWW(string url) : this(url, (byte[])null, null) { }

        public WWW(string url, WWWForm form) : this(url, form != null ? form.data : null, form != null ? form.headers : null) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (postData != null)
            {
                m_Request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(postData));
                m_Request.uploadHandler.contentType = "application/x-www-form-urlencoded";
            }
            else m_Request = UnityWebRequest.Get(url);
            if (headers != null)
                foreach (var kv in headers)
                {
                    if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase) && m_Request.uploadHandler != null) m_Request.uploadHandler.contentType = kv.Value;
                    else m_Request.SetRequestHeader(kv.Key, kv.Value);
                }
            m_Request.SendWebRequest();
        }

        /// <summary>
        /// Both overloads in this stub ignore the version or hash and always download anew, unlike
        /// Unity, which can load the bundle from its cache.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }

        public string url { get; private set; }
        public bool isDone { get { return m_Request.isDone; } }
        /// <summary>
        /// Progress in this stub is only 0 or 1, unlike Unity, which reports partial download and
        /// upload progress.
        /// </summary>
        public float progress { get { return m_Request.isDone ? 1f : 0f; } }
        public float uploadProgress { get { return m_Request.isDone ? 1f : 0f; } }
        public override bool keepWaiting { get { return !m_Request.isDone; } }

        /// <summary>Null or empty on success; the network or HTTP error otherwise.</summary>
        public string error { get { return m_Request.isDone ? m_Request.error : null; } }
        public byte[] bytes { get { return m_Request.isDone && m_Request.downloadHandler.data != null ? m_Request.downloadHandler.data : new byte[0]; } }
        public string text { get { return m_Request.isDone ? m_Request.downloadHandler.text ?? "" : ""; } }
        public int bytesDownloaded { get { return bytes.Length; } }

        /// <summary>
        /// This stub returns only the Content-Type header, unlike Unity, which returns every
        /// response header under an upper-case key.
        /// </summary>
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                Dictionary<string, string> d = new Dictionary<string, string>();
                string ct = m_Request.GetResponseHeader("Content-Type");
                if (ct != null) d["CONTENT-TYPE"] = ct;
                return d;
            }
        }

        public AssetBundle assetBundle { get { return m_Request.isDone && string.IsNullOrEmpty(error) ? AssetBundle.FromBytes(bytes, url) : null; } }

        /// <summary>
        /// This stub returns a new blank 2x2 texture named after the URL and never decodes the
        /// downloaded image, unlike Unity, which builds the texture from the response bytes.
        /// </summary>
        public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.name = url; return t; } }

        public void Dispose() { m_Request.Dispose(); }

        public static string EscapeURL(string s) { return s == null ? null : WebUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return s == null ? null : WebUtility.UrlDecode(s); }
    }
}
