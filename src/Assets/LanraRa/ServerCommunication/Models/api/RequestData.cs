using System;
using System.Collections.Generic;

namespace Assets.LanraRa.ServerCommunication.Models
{
    /// <summary>
    /// One request of the server request queue: what to send (method, route, parameters, headers), whom to answer,
    /// and, once answered, the server's answer and status code.
    /// </summary>
    public class RequestData
    {
        private readonly Dictionary<string, LazyParameter<string>> _lazyParameters;
        private readonly Func<string> _urlAdditionalParams;
        private string _urlAddition;

        public RequestData(RequestMethod requestMethod, string url, Dictionary<string, string> parameters,
            Dictionary<string, string> headers)
        {
            RequestMethod = requestMethod;
            Url = url;
            Parameters = parameters;
            Headers = headers;
        }

        public RequestData(RequestMethod requestMethod, string url, Dictionary<string, LazyParameter<string>> parameters,
            Dictionary<string, string> headers, Func<string> urlAdditionalParams)
        {
            RequestMethod = requestMethod;
            Url = url;
            Headers = headers;
            _lazyParameters = parameters;
            _urlAdditionalParams = urlAdditionalParams;
        }

        public RequestMethod RequestMethod { get; private set; }

        /// <summary> The route, e.g. "/v1/user" (without the server address and the lazy addition). </summary>
        public string Url { get; private set; }

        /// <summary> The parameters; lazy ones are taken when the request is sent (Prepare). </summary>
        public Dictionary<string, string> Parameters { get; private set; }

        public Dictionary<string, string> Headers { get; private set; }

        public RequestCompleteDelegate SuccessCallback { get; set; }

        public RequestCompleteDelegateHash SuccessHashCallback { get; set; }

        public Action<IErrorData> ErrorCallback { get; set; }

        /// <summary> The answer is kept locally by its hash (ETag) and reused while the server's hash is the same. </summary>
        public bool IsHashRequest
        {
            get { return SuccessHashCallback != null; }
        }

        /// <summary> True once the lazy parts were taken. </summary>
        public bool IsPrepared { get; private set; }

        public string ServerAnswer { get; set; }

        public int ServerStatusCode { get; set; }

        /// <summary> The hash (ETag) of the answer, for hash requests. </summary>
        public string Hash { get; set; }

        /// <summary> Takes the lazy parameters and the lazy route addition now. </summary>
        public void Prepare()
        {
            if (IsPrepared)
            {
                return;
            }

            if (_lazyParameters != null)
            {
                Parameters = new Dictionary<string, string>();
                foreach (var parameter in _lazyParameters)
                {
                    Parameters[parameter.Key] = parameter.Value != null ? parameter.Value.Value : null;
                }
            }

            _urlAddition = _urlAdditionalParams != null ? _urlAdditionalParams() : null;
            IsPrepared = true;
        }

        /// <summary> The route with its addition (known once prepared), without the query. </summary>
        public string GetURL()
        {
            if (string.IsNullOrEmpty(_urlAddition))
            {
                return Url;
            }

            return Url + _urlAddition;
        }
    }
}
