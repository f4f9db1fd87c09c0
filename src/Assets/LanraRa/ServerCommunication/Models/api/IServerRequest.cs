/*
 * Declares the server request contract: callback delegate types, the four HTTP methods, and a
 * requester that sends calls with success and error callbacks. Requests can pass plain string
 * parameters or lazy parameters, or receive a hash value along with the response. Completed
 * requests are exposed through a queue, and queued work can be stopped and cleared.
 */
using System;
using System.Collections.Generic;

namespace Assets.LanraRa.ServerCommunication.Models
{
    public delegate void RequestCompleteDelegate(string responseText);

    /// <summary>
    /// The hash variant hands the callback a second string, hashValue, alongside the response text.
    /// </summary>
    public delegate void RequestCompleteDelegateHash(string responseText, string hashValue);

    public enum RequestMethod
    {
        GET,
        POST,
        PUT,
        DELETE
    }

    public interface IServerRequest
    {
        Queue<RequestData> CompleteRequestQueue { get; }

        /// <summary>
        /// The headers argument is optional and defaults to null.
        /// </summary>
        void SendRequest(RequestMethod requestMethod,
                                 Dictionary<string, string> parameters,
                                    string url,
                                    RequestCompleteDelegate successCallback,
                                    Action<IErrorData> requestErrorCallback,
                                    Dictionary<string, string> headers = null);

        /// <summary>
        /// In this overload the parameter values are LazyParameter&lt;string&gt; instead of plain
        /// strings, url comes before parameters, and urlAdditionalParams is an optional
        /// Func&lt;string&gt;.
        /// </summary>
        void SendRequest(RequestMethod requestMethod,
                                   string url,
                                   Dictionary<string, LazyParameter<string>> 
                                                         parameters,
                                   RequestCompleteDelegate successCallback,
                                   Action<IErrorData> requestErrorCallback,
                                   Dictionary<string, string> headers = null,
                                   System.Func<string> urlAdditionalParams = null);

        /// <summary>
        /// Unlike both SendRequest overloads, SendRequestHash takes no headers argument.
        /// </summary>
        void SendRequestHash(
                                 RequestMethod requestMethod,
                                 Dictionary<string, string> parameters,
                                 string url,
                                 RequestCompleteDelegateHash successCallback,
                                 Action<IErrorData> requestErrorCallback);

        void StopAndClearRequestQueue();
    }
}
