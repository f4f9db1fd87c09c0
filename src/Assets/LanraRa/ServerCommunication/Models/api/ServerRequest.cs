/*
 * Requests are queued and run one at a time by a single ProcessQueue coroutine, started on the
 * context view's MonoBehaviour when the first request arrives and ending when the queue is empty.
 * A request stays at the head of the queue until Complete takes it off. Its lazy parts are taken
 * only at the head (Prepare), after every earlier request has been answered. A hash request whose
 * kept answer is current is answered from the local data without going to the network; any other
 * request becomes a UnityWebRequest, polled each frame and read by ReadAnswer.
 * StopAndClearRequestQueue ends a running coroutine by raising a generation counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using Newtonsoft.Json.Linq;
using strange.extensions.context.api;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.LanraRa.ServerCommunication.Models
{
    /// <summary>
    /// Sends the game's requests to the game server (IBuildSettings.ServerAddress) one after another: each request
    /// waits in a queue until the one before it was answered, so lazy parts (LazyParameter, the route addition) are
    /// taken when it is sent. GET/DELETE send their parameters in the query, POST/PUT as a form; every request carries
    /// the access token. A request runs as a UnityWebRequest polled each frame in a coroutine on the context view.
    /// Hash requests keep their answer on the device with its hash (ETag) and reuse it while the server announces
    /// the same hash (CommandLoadGameBalance). Answers of failed requests become IErrorData for the caller.
    /// </summary>
    public class ServerRequest : IServerRequest
    {
        /// <summary> Seconds before a request counts as timed out (ErrorType.TIMEOUT). </summary>
        private const int RequestTimeout = 30;

        /// <summary> How many answered requests CompleteRequestQueue keeps for the error log. </summary>
        private const int CompleteRequestQueueLimit = 50;

        /// <summary>
        /// The pending requests; the head is the one being sent, and it still counts as queued in
        /// the queue signals until Complete dequeues it.
        /// </summary>
        private readonly Queue<RequestData> _requestQueue = new Queue<RequestData>();
        /// <summary>
        /// Complete appends each answered request here and drops the oldest beyond
        /// CompleteRequestQueueLimit.
        /// </summary>
        private readonly Queue<RequestData> _completeRequestQueue = new Queue<RequestData>();

        /// <summary>
        /// Found once by GetCoroutineRunner and kept so StopAndClearRequestQueue can stop the
        /// coroutine it started.
        /// </summary>
        private MonoBehaviour _coroutineRunner;
        private Coroutine _queueCoroutine;
        /// <summary>
        /// Set only while a request is on the wire, so StopAndClearRequestQueue can abort it.
        /// </summary>
        private UnityWebRequest _currentWebRequest;
        /// <summary>
        /// True while a ProcessQueue run owns the queue; AddToQueue starts a new run only while it
        /// is false.
        /// </summary>
        private bool _isProcessing;
        /// <summary>
        /// Each ProcessQueue run keeps the value it started with; when StopAndClearRequestQueue
        /// raises this, an older run sees the mismatch and stops without touching the shared state.
        /// </summary>
        private int _queueGeneration;

        [Inject]
        public IBuildSettings jBuildSettings { get; set; }

        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }

        [Inject]
        public ILocalDataManager jLocalDataManager { get; set; }

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject ContextGameObject { get; set; }

        [Inject]
        public SignalUpdatedRequestQueue jSignalUpdatedRequestQueue { get; set; }

        [Inject]
        public SignalOnAddRequestToQueue jSignalOnAddRequestToQueue { get; set; }

        [Inject]
        public SignalOnSendRequestToServer jSignalOnSendRequestToServer { get; set; }

        [Inject]
        public SignalOnReciveAnswerFromServer jSignalOnReciveAnswerFromServer { get; set; }

        /// <summary> The last answered requests (oldest first), for the log when a request fails. </summary>
        public Queue<RequestData> CompleteRequestQueue
        {
            get { return _completeRequestQueue; }
        }

        public void SendRequest(RequestMethod requestMethod, Dictionary<string, string> parameters, string url,
            RequestCompleteDelegate successCallback, Action<IErrorData> requestErrorCallback,
            Dictionary<string, string> headers = null)
        {
            var request = new RequestData(requestMethod, url, parameters, headers)
            {
                SuccessCallback = successCallback,
                ErrorCallback = requestErrorCallback
            };
            AddToQueue(request);
        }

        /// <summary>
        /// The parameter values and the urlAdditionalParams text are taken in Prepare, when this
        /// request reaches the head of the queue, not here.
        /// </summary>
        public void SendRequest(RequestMethod requestMethod, string url, Dictionary<string, LazyParameter<string>> parameters,
            RequestCompleteDelegate successCallback, Action<IErrorData> requestErrorCallback,
            Dictionary<string, string> headers = null, Func<string> urlAdditionalParams = null)
        {
            var request = new RequestData(requestMethod, url, parameters, headers, urlAdditionalParams)
            {
                SuccessCallback = successCallback,
                ErrorCallback = requestErrorCallback
            };
            AddToQueue(request);
        }

        /// <summary>
        /// Setting SuccessHashCallback makes IsHashRequest true, so the answer is looked up in and
        /// stored to the local data; no extra headers are sent.
        /// </summary>
        public void SendRequestHash(RequestMethod requestMethod, Dictionary<string, string> parameters, string url,
            RequestCompleteDelegateHash successCallback, Action<IErrorData> requestErrorCallback)
        {
            var request = new RequestData(requestMethod, url, parameters, null)
            {
                SuccessHashCallback = successCallback,
                ErrorCallback = requestErrorCallback
            };
            AddToQueue(request);
        }

        /// <summary> Drops the waiting requests and aborts the one being sent; their callbacks are not called. </summary>
        public void StopAndClearRequestQueue()
        {
            // Raised first, so that the running coroutine finds its generation stale at its next
            // check even when it cannot be stopped here.
            _queueGeneration++;
            // Cleared so that the next AddToQueue starts a fresh run.
            _isProcessing = false;

            if (_queueCoroutine != null && _coroutineRunner != null)
            {
                _coroutineRunner.StopCoroutine(_queueCoroutine);
            }
            _queueCoroutine = null;

            if (_currentWebRequest != null)
            {
                // Aborted before ReadAnswer runs, so neither callback of this request is called.
                _currentWebRequest.Abort();
                _currentWebRequest.Dispose();
                _currentWebRequest = null;
            }

            _requestQueue.Clear();
            // Listeners receive the now empty queue.
            jSignalUpdatedRequestQueue.Dispatch(_requestQueue);
        }

        private void AddToQueue(RequestData request)
        {
            _requestQueue.Enqueue(request);
            jSignalOnAddRequestToQueue.Dispatch(request);
            jSignalUpdatedRequestQueue.Dispatch(_requestQueue);

            // Example: three SendRequest calls in one frame; the first starts the coroutine, and
            // the other two are only enqueued and picked up by its loop.
            if (!_isProcessing)
            {
                _isProcessing = true;
                // StartCoroutine runs ProcessQueue at once up to its first yield, so the first
                // request may be prepared and sent, or answered locally, before SendRequest
                // returns.
                _queueCoroutine = GetCoroutineRunner().StartCoroutine(ProcessQueue(_queueGeneration));
            }
        }

        private MonoBehaviour GetCoroutineRunner()
        {
            if (_coroutineRunner == null)
            {
                // Takes the first MonoBehaviour on the context view; it throws when there is none.
                _coroutineRunner = ContextGameObject != null ? ContextGameObject.GetComponent<MonoBehaviour>() : null;
                if (_coroutineRunner == null)
                {
                    throw new InvalidOperationException("ServerRequest: the context view has no MonoBehaviour to run the request queue on");
                }
            }

            return _coroutineRunner;
        }

        /// <summary> Sends the queued requests one by one until the queue is empty (or cleared: another generation). </summary>
        private IEnumerator ProcessQueue(int generation)
        {
            while (generation == _queueGeneration && _requestQueue.Count > 0)
            {
                // Peek, not Dequeue: the request stays at the head until Complete.
                var request = _requestQueue.Peek();
                LocalRequestData localData;
                UnityWebRequest preparedRequest;
                try
                {
                    // Prepare works only once (IsPrepared), so the lazy getters run now, after the
                    // callbacks of every earlier request.
                    request.Prepare();

                    // GetURL includes the lazy route addition, so this lookup must follow Prepare;
                    // ReadAnswer stores answers under the same key.
                    localData = request.IsHashRequest ? GetLocalRequestData(request.GetURL()) : null;
                    preparedRequest = localData != null && localData.IsActual ? null : CreateWebRequest(request);
                }
                catch (Exception exception)
                {
                    // A request that cannot be built is answered with an error; the ones behind it still run.
                    Debug.LogException(exception);
                    // ServerStatusCode is still unset for a request that was never sent, so the
                    // error code here is 0, the same value as ErrorType.NO_CONNECTION.
                    Complete(request, new ErrorData(request.ServerStatusCode, exception.Message));
                    // Complete has dequeued the request, so the next one starts in the same frame.
                    continue;
                }

                // Example: kept Hash "abc" and PreloadedHash "abc" give the kept text with status
                // 200, without waiting a frame.
                if (localData != null && localData.IsActual)
                {
                    request.ServerAnswer = localData.Data;
                    request.ServerStatusCode = 200;
                    request.Hash = localData.Hash;
                    Complete(request, null);
                    continue;
                }

                IErrorData error;
                // The using block disposes the web request after ReadAnswer has read its download
                // handler.
                using (var webRequest = preparedRequest)
                {
                    _currentWebRequest = webRequest;
                    jSignalOnSendRequestToServer.Dispatch(request);
                    webRequest.SendWebRequest();

                    // Checked once a frame; the RequestTimeout of 30 seconds ends a hanging
                    // request as a network error.
                    while (!webRequest.isDone)
                    {
                        yield return null;
                    }

                    // The queue was cleared while this request waited: the run stops without
                    // reading, completing or resetting _isProcessing and _queueCoroutine, which
                    // now belong to a newer run.
                    if (generation != _queueGeneration)
                    {
                        yield break;
                    }

                    _currentWebRequest = null;
                    error = ReadAnswer(request, webRequest);
                }

                // Called after disposal, so the callbacks run outside the using block.
                Complete(request, error);
            }

            // Only the current run marks the queue idle; a stale run must not mark a newer one
            // idle.
            if (generation == _queueGeneration)
            {
                _isProcessing = false;
                _queueCoroutine = null;
            }
        }

        /// <summary> Takes the request off the queue, logs it and answers its caller. </summary>
        private void Complete(RequestData request, IErrorData error)
        {
            // Dequeues only when this request is still the head, so no other request is removed.
            if (_requestQueue.Count > 0 && _requestQueue.Peek() == request)
            {
                _requestQueue.Dequeue();
            }

            _completeRequestQueue.Enqueue(request);
            // Example: the 51st entry pushes out the oldest one, leaving 50.
            while (_completeRequestQueue.Count > CompleteRequestQueueLimit)
            {
                _completeRequestQueue.Dequeue();
            }

            // These signals fire before the callbacks, when the request is already off the queue.
            jSignalOnReciveAnswerFromServer.Dispatch(request);
            jSignalUpdatedRequestQueue.Dispatch(_requestQueue);

            try
            {
                if (error != null)
                {
                    Debug.LogWarning(string.Format("Server request {0} {1} failed: {2}", request.RequestMethod, request.GetURL(), error));
                    if (request.ErrorCallback != null)
                    {
                        request.ErrorCallback(error);
                    }
                }
                else if (request.IsHashRequest)
                {
                    // IsHashRequest tests this callback against null, so no further check is
                    // needed.
                    request.SuccessHashCallback(request.ServerAnswer, request.Hash);
                }
                else if (request.SuccessCallback != null)
                {
                    request.SuccessCallback(request.ServerAnswer);
                }
            }
            catch (Exception exception)
            {
                // One caller's failure must not stop the requests queued behind it.
                Debug.LogException(exception);
            }
        }

        private UnityWebRequest CreateWebRequest(RequestData request)
        {
            // GetServerAddress drops trailing slashes, so an address ending in "/" and the route
            // "/v1/user" join with a single slash.
            string url = GetServerAddress() + request.GetURL();
            UnityWebRequest webRequest;

            switch (request.RequestMethod)
            {
                case RequestMethod.POST:
                case RequestMethod.PUT:
                    // POST and PUT send the parameters as a URL-encoded form body; null Parameters
                    // give an empty body.
                    var upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(EncodeParameters(request.Parameters)))
                    {
                        contentType = "application/x-www-form-urlencoded"
                    };
                    // The DownloadHandlerBuffer keeps the answer text for ReadAnswer.
                    webRequest = new UnityWebRequest(url, request.RequestMethod == RequestMethod.POST ? UnityWebRequest.kHttpVerbPOST : UnityWebRequest.kHttpVerbPUT,
                        new DownloadHandlerBuffer(), upload);
                    break;
                case RequestMethod.DELETE:
                    webRequest = new UnityWebRequest(AddQuery(url, request.Parameters), UnityWebRequest.kHttpVerbDELETE, new DownloadHandlerBuffer(), null);
                    break;
                // GET, and any other method value, sends the parameters in the query.
                default:
                    webRequest = UnityWebRequest.Get(AddQuery(url, request.Parameters));
                    break;
            }

            webRequest.timeout = RequestTimeout;
            webRequest.SetRequestHeader("Accept", "application/json");

            string accessToken = jServerCommunicator.AccessToken;
            // The Authorization header is left out while the token is null or empty.
            if (!string.IsNullOrEmpty(accessToken))
            {
                webRequest.SetRequestHeader("Authorization", "Bearer " + accessToken);
            }

            if (request.Headers != null)
            {
                foreach (var header in request.Headers)
                {
                    // Headers with an empty name or a null value are skipped; the rest are set
                    // after the default headers.
                    if (!string.IsNullOrEmpty(header.Key) && header.Value != null)
                    {
                        webRequest.SetRequestHeader(header.Key, header.Value);
                    }
                }
            }

            return webRequest;
        }

        /// <summary> Reads the finished web request into the request; the error, or null on success. </summary>
        private IErrorData ReadAnswer(RequestData request, UnityWebRequest webRequest)
        {
            // responseCode is 0 when no HTTP answer came.
            request.ServerStatusCode = (int)webRequest.responseCode;
            request.ServerAnswer = webRequest.downloadHandler != null ? webRequest.downloadHandler.text : null;

            if (webRequest.isNetworkError)
            {
                // Only Unity's error text "Request timeout" maps to TIMEOUT (408); every other
                // network failure is NO_CONNECTION (0).
                int errorType = webRequest.error == "Request timeout" ? ErrorType.TIMEOUT : ErrorType.NO_CONNECTION;
                return new ErrorData(errorType, webRequest.error);
            }

            if (webRequest.isHttpError)
            {
                // isHttpError covers statuses of 400 and above.
                return ReadServerError(request.ServerStatusCode, request.ServerAnswer, webRequest.error);
            }

            if (request.ServerAnswer == null)
            {
                // A success without a body gives the callbacks an empty string instead of null.
                request.ServerAnswer = string.Empty;
            }

            if (request.IsHashRequest)
            {
                request.Hash = CleanHash(webRequest.GetResponseHeader("ETag"));
                // Without an ETag nothing is kept, so the same request goes to the server again
                // next time.
                if (!string.IsNullOrEmpty(request.Hash))
                {
                    // SetLocalRequestData also sets PreloadedHash to this hash, so IsActual holds
                    // and the same route is answered locally until PreloadedHash changes.
                    GetLocalRequestDataKeeper().SetLocalRequestData(request.GetURL(), request.ServerAnswer, request.Hash);
                    jLocalDataManager.SaveData();
                }
            }

            return null;
        }

        /// <summary> The server's error answer {"message": ..., "code": ...}: its code when it gives one, else the HTTP status. </summary>
        private static IErrorData ReadServerError(int statusCode, string answer, string transportError)
        {
            // Example: status 400 with {"code": 611, "message": "m"} gives 611
            // (ErrorCode.NoCellsAvailable) and "m"; the code 0 or "abc" keeps 400; a non-JSON
            // answer "Bad" keeps 400 with the message "Bad".
            int errorType = statusCode;
            string message = string.IsNullOrEmpty(answer) ? transportError : answer;

            try
            {
                // A JSON array or plain value is not a JObject, so the HTTP status and the raw
                // text stay.
                var json = string.IsNullOrEmpty(answer) ? null : JToken.Parse(answer) as JObject;
                if (json != null)
                {
                    var code = json["code"];
                    if (code != null && (code.Type == JTokenType.Integer || code.Type == JTokenType.String))
                    {
                        int serverCode;
                        // A string code such as "611" parses as well; 0 is ignored.
                        if (int.TryParse(code.ToString(), out serverCode) && serverCode != 0)
                        {
                            errorType = serverCode;
                        }
                    }

                    var text = json["message"];
                    if (text != null && text.Type == JTokenType.String)
                    {
                        message = text.ToString();
                    }
                }
            }
            catch (Newtonsoft.Json.JsonException)
            {
                // Not JSON: the answer text is the message.
            }

            return new ErrorData(errorType, message);
        }

        private string GetServerAddress()
        {
            // A null address leaves the route alone as the URL.
            string address = jBuildSettings.ServerAddress ?? string.Empty;
            return address.TrimEnd('/');
        }

        private LocalReuqestDataKeeper GetLocalRequestDataKeeper()
        {
            var keeper = jLocalDataManager.GetData<LocalReuqestDataKeeper>();
            if (keeper == null)
            {
                // The keeper is created and registered only when an answer is stored;
                // GetLocalRequestData below never creates one.
                keeper = new LocalReuqestDataKeeper();
                jLocalDataManager.AddData(keeper);
            }

            return keeper;
        }

        private LocalRequestData GetLocalRequestData(string url)
        {
            var keeper = jLocalDataManager.GetData<LocalReuqestDataKeeper>();
            return keeper != null ? keeper.GetLocalRequestData(url) : null;
        }

        /// <summary> The ETag without its weak mark and quotes. </summary>
        private static string CleanHash(string etag)
        {
            if (string.IsNullOrEmpty(etag))
            {
                return null;
            }

            // Example: W/"abc" and "abc" both become abc.
            if (etag.StartsWith("W/"))
            {
                etag = etag.Substring(2);
            }

            return etag.Replace("\"", string.Empty);
        }

        private static string AddQuery(string url, Dictionary<string, string> parameters)
        {
            string query = EncodeParameters(parameters);
            if (query.Length == 0)
            {
                return url;
            }

            // Example: with b=2, "/v1/x" becomes "/v1/x?b=2", and "/v1/x?a=1" becomes
            // "/v1/x?a=1&b=2".
            if (url.IndexOf('?') < 0)
            {
                return url + "?" + query;
            }

            return url.EndsWith("?") || url.EndsWith("&") ? url + query : url + "&" + query;
        }

        private static string EncodeParameters(Dictionary<string, string> parameters)
        {
            if (parameters == null)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            foreach (var parameter in parameters)
            {
                // Empty keys are skipped and null values are sent empty: {id: "5", name: null}
                // gives "id=5&name=".
                if (string.IsNullOrEmpty(parameter.Key))
                {
                    continue;
                }

                if (builder.Length > 0)
                {
                    builder.Append('&');
                }

                builder.Append(Uri.EscapeDataString(parameter.Key));
                builder.Append('=');
                builder.Append(Uri.EscapeDataString(parameter.Value ?? string.Empty));
            }

            return builder.ToString();
        }
    }
}
