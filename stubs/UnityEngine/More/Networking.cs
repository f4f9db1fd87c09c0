// Stand-in for UnityEngine (Unity is not rebuilt): UnityEngine.Networking's UnityWebRequest (with its upload and
// download handlers and async operation) and the legacy WWW, handing on to one shared .NET HttpClient. A request runs
// asynchronously; its state (isDone, result, error, responseCode, headers, downloaded data) is taken over on the
// caller's thread when it is polled (isDone, or a coroutine yielding the operation) in a later frame than its send, so
// the game sees it change between frames as in Unity. Failures read as Unity's: "Cannot connect to destination host",
// "Cannot resolve destination host", "Request timeout", "Request aborted", "HTTP/1.1 404 Not Found".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>What one HTTP exchange came to: a response (any status), or a transport failure.</summary>
    internal sealed class HttpOutcome
    {
        public bool TransportFailed;
        public string Error;
        public long StatusCode;
        public string StatusLine;
        public byte[] Body;
        public Dictionary<string, string> Headers;
    }

    /// <summary>The shared HttpClient and the mapping of .NET failures to Unity's error strings.</summary>
    internal static class HttpEngine
    {
        internal static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler
        {
            AllowAutoRedirect = true,
            MaxAutomaticRedirections = 32,
            AutomaticDecompression = DecompressionMethods.All,
            UseCookies = false,
            ConnectTimeout = TimeSpan.FromSeconds(30),
        })
        {
            Timeout = Timeout.InfiniteTimeSpan,
        };

        internal const string ErrTimeout = "Request timeout";
        internal const string ErrAborted = "Request aborted";

        private static readonly HashSet<string> s_contentHeaders = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Content-Type", "Content-Length", "Content-Encoding", "Content-Language", "Content-Location",
            "Content-MD5", "Content-Range", "Content-Disposition", "Expires", "Last-Modified", "Allow",
        };

        internal static async Task<HttpOutcome> SendAsync(string method, string url, byte[] body, string contentType,
            List<KeyValuePair<string, string>> headers, bool keepBody, int timeoutSeconds, CancellationToken abort)
        {
            using var timeout = new CancellationTokenSource();
            if (timeoutSeconds > 0) timeout.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
            using var linked = CancellationTokenSource.CreateLinkedTokenSource(abort, timeout.Token);
            try
            {
                if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                    return Failure("Malformed URL");

                using var request = new HttpRequestMessage(new HttpMethod(method), uri);
                string headerContentType = null;
                if (body != null)
                {
                    request.Content = new ByteArrayContent(body);
                    request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType ?? "application/octet-stream");
                }
                foreach (var h in headers)
                {
                    if (s_contentHeaders.Contains(h.Key))
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) headerContentType = h.Value;
                        else if (request.Content != null && !string.Equals(h.Key, "Content-Length", StringComparison.OrdinalIgnoreCase))
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        continue;
                    }
                    request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                if (headerContentType != null && request.Content != null)
                {
                    request.Content.Headers.Remove("Content-Type");
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", headerContentType);
                }

                using var response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, linked.Token).ConfigureAwait(false);
                var outcome = new HttpOutcome
                {
                    StatusCode = (long)response.StatusCode,
                    StatusLine = $"HTTP/{response.Version.Major}.{response.Version.Minor} {(int)response.StatusCode} {response.ReasonPhrase ?? DefaultReason(response.StatusCode)}",
                    Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase),
                };
                foreach (var h in response.Headers) outcome.Headers[h.Key] = string.Join(", ", h.Value);
                foreach (var h in response.Content.Headers) outcome.Headers[h.Key] = string.Join(", ", h.Value);
                var bytes = await response.Content.ReadAsByteArrayAsync(linked.Token).ConfigureAwait(false);
                outcome.Body = keepBody ? bytes : null;
                return outcome;
            }
            catch (OperationCanceledException) when (abort.IsCancellationRequested)
            {
                return Failure(ErrAborted);
            }
            catch (OperationCanceledException)
            {
                return Failure(ErrTimeout);
            }
            catch (Exception e)
            {
                return Failure(MapError(e));
            }
        }

        private static HttpOutcome Failure(string error) => new HttpOutcome { TransportFailed = true, Error = error, StatusCode = 0 };

        private static string DefaultReason(HttpStatusCode code)
        {
            var s = code.ToString();
            var sb = new StringBuilder();
            foreach (var ch in s)
            {
                if (char.IsUpper(ch) && sb.Length > 0) sb.Append(' ');
                sb.Append(ch);
            }
            return sb.ToString();
        }

        internal static string MapError(Exception e)
        {
            for (var x = e; x != null; x = x.InnerException)
            {
                if (x is SocketException se)
                {
                    switch (se.SocketErrorCode)
                    {
                        case SocketError.HostNotFound:
                        case SocketError.NoData:
                        case SocketError.TryAgain:
                            return "Cannot resolve destination host";
                        case SocketError.TimedOut:
                            return ErrTimeout;
                        default:
                            return "Cannot connect to destination host";
                    }
                }
                if (x is AuthenticationException) return "Unable to complete SSL connection";
                if (x is HttpRequestException hre)
                {
                    switch (hre.HttpRequestError)
                    {
                        case HttpRequestError.NameResolutionError: return "Cannot resolve destination host";
                        case HttpRequestError.ConnectionError: return "Cannot connect to destination host";
                        case HttpRequestError.SecureConnectionError: return "Unable to complete SSL connection";
                        case HttpRequestError.ProxyTunnelError: return "Cannot resolve proxy";
                        case HttpRequestError.ResponseEnded: return "Received no data in response";
                        case HttpRequestError.ConfigurationLimitExceeded: return "Redirect limit exceeded";
                    }
                }
                if (x is UriFormatException) return "Malformed URL";
            }
            return "Unknown Error";
        }

        internal static string Normalize(string url)
        {
            if (string.IsNullOrEmpty(url)) return url;
            return url.Contains("://") ? url : "http://" + url;
        }
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;

        public byte[] data => m_Data;
        /// <summary>Sent as Content-Type unless the request sets that header itself; null sends application/octet-stream.</summary>
        public string contentType { get; set; }
        public float progress { get; internal set; }

        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            m_Data = data;
        }
    }

    public class DownloadHandler : IDisposable
    {
        private byte[] m_Data;
        private string m_Charset;

        public bool isDone { get; private set; }
        public byte[] data => GetData();
        public string text => GetText();

        protected virtual byte[] GetData() => m_Data;

        /// <summary>The data decoded by the response's charset (UTF-8 when it names none).</summary>
        protected virtual string GetText()
        {
            var d = GetData();
            if (d == null) return null;
            Encoding enc = Encoding.UTF8;
            if (!string.IsNullOrEmpty(m_Charset))
            {
                try { enc = Encoding.GetEncoding(m_Charset.Trim('"')); } catch (ArgumentException) { }
            }
            var s = enc.GetString(d);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }

        internal virtual void Receive(byte[] body, string contentType)
        {
            m_Data = body ?? new byte[0];
            m_Charset = null;
            if (contentType != null && MediaTypeHeaderValue.TryParse(contentType, out var mt)) m_Charset = mt.CharSet;
            isDone = true;
        }

        internal virtual bool WantsBody => true;

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) => www?.downloadHandler?.text;
    }

    /// <summary>An async operation whose isDone polls its web request.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

        public UnityWebRequest webRequest { get; }

        public override bool isDone => webRequest.isDone;

        public override float progress => webRequest.isDone ? 1f : Mathf.Min(0.99f, webRequest.downloadProgress * 0.5f + webRequest.uploadProgress * 0.5f);

        internal void Complete() => InvokeCompletionEvent();
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbCREATE = "CREATE";
        public const string kHttpVerbDELETE = "DELETE";

        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        private readonly List<KeyValuePair<string, string>> _requestHeaders = new List<KeyValuePair<string, string>>();
        private Dictionary<string, string> _responseHeaders;
        private string _url;
        private string _method = kHttpVerbGET;
        private Task<HttpOutcome> _task;
        private CancellationTokenSource _abort;
        private UnityWebRequestAsyncOperation _operation;
        private bool _sent;
        private int _sentFrame;
        private bool _done;
        private bool _disposed;
        private Result _result = Result.InProgress;
        private string _error;
        private long _responseCode = -1;
        private ulong _downloadedBytes;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { this.uri = uri; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(Uri uri, string method) { this.uri = uri; this.method = method; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public UnityWebRequest(Uri uri, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
            : this(uri?.AbsoluteUri, method, downloadHandler, uploadHandler) { }

        // ---- the static creators ----

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Get(Uri uri) => Get(uri?.AbsoluteUri);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Delete(Uri uri) => Delete(uri?.AbsoluteUri);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);
        public static UnityWebRequest Head(Uri uri) => Head(uri?.AbsoluteUri);

        public static UnityWebRequest Put(string uri, byte[] bodyData) =>
            new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        public static UnityWebRequest Put(string uri, string bodyData) =>
            Put(uri, bodyData != null ? Encoding.UTF8.GetBytes(bodyData) : null);
        public static UnityWebRequest Put(Uri uri, byte[] bodyData) => Put(uri?.AbsoluteUri, bodyData);
        public static UnityWebRequest Put(Uri uri, string bodyData) => Put(uri?.AbsoluteUri, bodyData);

        /// <summary>As Unity: the string is URL-encoded and sent as application/x-www-form-urlencoded.</summary>
        public static UnityWebRequest Post(string uri, string postData) =>
            PostRaw(uri, string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData)), "application/x-www-form-urlencoded");

        /// <summary>Sends the string as it is (UTF-8) with that content type.</summary>
        public static UnityWebRequest Post(string uri, string postData, string contentType) =>
            PostRaw(uri, postData != null ? Encoding.UTF8.GetBytes(postData) : null, contentType);

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var body = formFields == null ? "" : string.Join("&", formFields.Select(kv =>
                WebUtility.UrlEncode(kv.Key) + "=" + WebUtility.UrlEncode(kv.Value ?? "")));
            return PostRaw(uri, body.Length > 0 ? Encoding.UTF8.GetBytes(body) : null, "application/x-www-form-urlencoded");
        }

        public static UnityWebRequest Post(Uri uri, string postData) => Post(uri?.AbsoluteUri, postData);
        public static UnityWebRequest Post(Uri uri, string postData, string contentType) => Post(uri?.AbsoluteUri, postData, contentType);

        private static UnityWebRequest PostRaw(string uri, byte[] body, string contentType)
        {
            var upload = body != null ? new UploadHandlerRaw(body) { contentType = contentType } : null;
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public static string EscapeURL(string s) => s == null ? null : WebUtility.UrlEncode(s);
        /// <summary>
        /// The Encoding argument is ignored here and UTF-8 is always used, whereas Unity encodes
        /// with the given Encoding.
        /// </summary>
        public static string EscapeURL(string s, Encoding e) => EscapeURL(s);
        public static string UnEscapeURL(string s) => s == null ? null : WebUtility.UrlDecode(s);
        public static string UnEscapeURL(string s, Encoding e) => UnEscapeURL(s);

        // ---- the request ----

        public string url
        {
            get => _url;
            set { CheckModifiable(); _url = HttpEngine.Normalize(value); }
        }

        public Uri uri
        {
            get => Uri.TryCreate(_url, UriKind.Absolute, out var u) ? u : null;
            set => url = value?.AbsoluteUri;
        }

        public string method
        {
            get => _method;
            set
            {
                CheckModifiable();
                if (string.IsNullOrEmpty(value)) throw new ArgumentException("Cannot set a UnityWebRequest's method to an empty or null string");
                _method = value.ToUpperInvariant();
            }
        }

        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        /// <summary>Seconds; 0 waits for ever.</summary>
        public int timeout { get; set; }
        /// <summary>
        /// This stub stores the value but never reads it, so redirects always follow the shared
        /// client's fixed limit of 32. Unity applies this value and treats 0 as no redirects.
        /// </summary>
        public int redirectLimit { get; set; } = 32;
        /// <summary>
        /// This property and chunkedTransfer are only stored here and change nothing that is sent,
        /// whereas Unity uses useHttpContinue to decide on sending an Expect: 100-continue header.
        /// </summary>
        public bool useHttpContinue { get; set; } = true;
        public bool chunkedTransfer { get; set; }
        public bool isModifiable => !_sent;

        public void SetRequestHeader(string name, string value)
        {
            CheckModifiable();
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a Request header with a null");
            _requestHeaders.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            _requestHeaders.Add(new KeyValuePair<string, string>(name, value));
        }

        public string GetRequestHeader(string name)
        {
            foreach (var h in _requestHeaders)
                if (string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)) return h.Value;
            return null;
        }

        private void CheckModifiable()
        {
            if (_sent) throw new InvalidOperationException("UnityWebRequest has already been sent and its request parameters can no longer be altered");
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
            if (_sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            _sent = true;
            _sentFrame = Time.frameCount;
            _operation = new UnityWebRequestAsyncOperation(this);
            _abort = new CancellationTokenSource();
            bool hasBody = uploadHandler != null && uploadHandler.data != null && _method != kHttpVerbGET && _method != kHttpVerbHEAD;
            byte[] body = hasBody ? uploadHandler.data : null;
            string contentType = hasBody ? uploadHandler.contentType : null;
            bool keepBody = downloadHandler != null && downloadHandler.WantsBody;
            var headers = new List<KeyValuePair<string, string>>(_requestHeaders);
            var token = _abort.Token;
            string target = _url;
            string verb = _method;
            int seconds = timeout;
            _task = Task.Run(() => HttpEngine.SendAsync(verb, target, body, contentType, headers, keepBody, seconds, token));
            return _operation;
        }

        /// <summary>Takes the finished exchange over (on the polling thread), never in the frame of its send, as in Unity.</summary>
        private void Poll()
        {
            if (_done || _task == null || !_task.IsCompleted || Time.frameCount == _sentFrame) return;
            Finish(_task.Result);
        }

        private void Finish(HttpOutcome o)
        {
            if (_done) return;
            _done = true;
            if (o.TransportFailed)
            {
                _result = Result.ConnectionError;
                _error = o.Error;
                _responseCode = 0;
            }
            else
            {
                _responseCode = o.StatusCode;
                _responseHeaders = o.Headers;
                _downloadedBytes = (ulong)(o.Body?.Length ?? 0);
                if (downloadHandler != null)
                {
                    o.Headers.TryGetValue("Content-Type", out var ct);
                    downloadHandler.Receive(o.Body, ct);
                }
                if (uploadHandler != null) uploadHandler.progress = 1f;
                if (o.StatusCode >= 400)
                {
                    _result = Result.ProtocolError;
                    _error = o.StatusLine;
                }
                else
                {
                    _result = Result.Success;
                    _error = null;
                }
            }
            _operation?.Complete();
        }

        public bool isDone { get { Poll(); return _done; } }
        public Result result { get { Poll(); return _result; } }
        public bool isNetworkError { get { Poll(); return _result == Result.ConnectionError || _result == Result.DataProcessingError; } }
        public bool isHttpError { get { Poll(); return _result == Result.ProtocolError; } }
        public string error { get { Poll(); return _error; } }
        public long responseCode { get { Poll(); return _responseCode; } }
        /// <summary>
        /// In this stub the value stays 0 while a sent request runs and then jumps to 1;
        /// uploadProgress below does the same. Unity reports the fraction transferred as data
        /// moves.
        /// </summary>
        public float downloadProgress { get { Poll(); return _done ? 1f : (_sent ? 0f : -1f); } }
        public float uploadProgress { get { Poll(); return _done ? 1f : (_sent ? 0f : -1f); } }
        public ulong downloadedBytes { get { Poll(); return _downloadedBytes; } }
        public ulong uploadedBytes { get { Poll(); return _done && uploadHandler?.data != null ? (ulong)uploadHandler.data.Length : 0UL; } }

        public string GetResponseHeader(string name)
        {
            Poll();
            return _responseHeaders != null && name != null && _responseHeaders.TryGetValue(name, out var v) ? v : null;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            Poll();
            return _responseHeaders == null ? null : new Dictionary<string, string>(_responseHeaders, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Ends a running request at once: done, ConnectionError, "Request aborted".</summary>
        public void Abort()
        {
            if (!_sent || _done) return;
            _abort?.Cancel();
            Finish(new HttpOutcome { TransportFailed = true, Error = HttpEngine.ErrAborted });
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            if (_sent && !_done) _abort?.Cancel();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    /// <summary>
    /// The legacy WWW, over UnityWebRequest: a GET, or a POST when there is post data; a coroutine may yield it.
    /// assetBundle is always null (no art); texture is an empty texture sized from a PNG header.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest _request;
        private Texture2D _texture;

        public WWW(string url)
        {
            _request = UnityWebRequest.Get(url);
            _request.SendWebRequest();
        }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var upload = postData != null ? new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" } : null;
            _request = new UnityWebRequest(url, postData != null ? UnityWebRequest.kHttpVerbPOST : UnityWebRequest.kHttpVerbGET,
                new DownloadHandlerBuffer(), upload);
            if (headers != null)
                foreach (var h in headers) _request.SetRequestHeader(h.Key, h.Value);
            _request.SendWebRequest();
        }

        /// <summary>
        /// The version and crc are ignored and nothing is cached, so each call starts a fresh
        /// download, whereas Unity reuses a cached copy whose version matches.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url);

        public static string EscapeURL(string s) => UnityWebRequest.EscapeURL(s);
        public static string UnEscapeURL(string s) => UnityWebRequest.UnEscapeURL(s);

        public override bool keepWaiting => !isDone;

        public string url => _request.url;
        public bool isDone => _request.isDone;
        /// <summary>
        /// This stub gives only 0 or 1, whereas Unity's WWW passes through the request's
        /// intermediate progress.
        /// </summary>
        public float progress => _request.isDone ? 1f : 0f;
        public float uploadProgress => _request.isDone ? 1f : 0f;
        public int bytesDownloaded => (int)_request.downloadedBytes;

        /// <summary>null when fine; Unity's network error, or "404 Not Found" for an HTTP error (WWW's form).</summary>
        public string error
        {
            get
            {
                if (!_request.isDone) return null;
                if (_request.isNetworkError) return _request.error;
                if (_request.isHttpError)
                {
                    var e = _request.error ?? "";
                    int sp = e.IndexOf(' ');
                    return e.StartsWith("HTTP/") && sp > 0 ? e.Substring(sp + 1) : e;
                }
                return null;
            }
        }

        public byte[] bytes => _request.isDone ? (_request.downloadHandler.data ?? new byte[0]) : new byte[0];
        public string text => _request.isDone ? (_request.downloadHandler.text ?? "") : "";

        public Dictionary<string, string> responseHeaders
        {
            get
            {
                var h = _request.GetResponseHeaders() ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // The value here carries only the code, such as HTTP/1.1 404, whereas Unity's WWW
                // adds the reason phrase, giving HTTP/1.1 404 Not Found.
                if (_request.isDone && !_request.isNetworkError) h["STATUS"] = "HTTP/1.1 " + _request.responseCode;
                return h;
            }
        }

        public AssetBundle assetBundle => null;

        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = new Texture2D(2, 2);
                    if (isDone) _texture.LoadImage(bytes);
                }
                return _texture;
            }
        }

        public Texture2D textureNonReadable => texture;

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (tex != null && isDone) tex.LoadImage(bytes);
        }

        public void Dispose() => _request.Dispose();
    }
}
