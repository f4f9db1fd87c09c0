/*
 * Mirrors the client's server request traffic into four inspector-visible lists for debugging.
 * After injection, PostConstruct subscribes to four signals: a whole-queue snapshot replaces
 * CurrentQueue, while each add, send and answer event appends one QueueItem to its own log.
 * QueueItem flattens a RequestData into serializable fields, copying headers into StringPair
 * entries and the status code and answer into a ServerResponce.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LanraRa.ServerCommunication.Models;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

public class DebugServerRequestQueue : View
{
    /// <summary>
    /// Key/value pairs are held as a list of this class because Unity's serializer does not show
    /// dictionaries in the inspector.
    /// </summary>
    [Serializable]
    public class StringPair
    {
        public string Key;
        public string Value;
    }

    [Serializable]
    public class ServerResponce
    {
        public int StatusCode;
        public string Message;

        public ServerResponce() { }
        public ServerResponce(int status, string message)
        {
            StatusCode = status;
            Message = message;
        }
    }

    [Serializable]
    public class QueueItem
    {
        public RequestMethod HtmlMethod;
        public string Url;
        /// <summary>
        /// Parameters is the same Dictionary instance as the request's, not a copy, and Unity does
        /// not serialize it, so it is not shown in the inspector.
        /// </summary>
        public Dictionary<string, string> Parameters;
        public List<StringPair> Headers;
        public ServerResponce ServerResponce;

        public QueueItem(RequestData data)
        {
            this.HtmlMethod = data.RequestMethod;
            this.Url = data.GetURL();
            this.Parameters = data.Parameters;

            Headers = new List<StringPair>();

            if (data.Headers != null)
            {
                foreach (var pair in data.Headers)
                {
                    Headers.Add(new StringPair() { Key = pair.Key, Value = pair.Value });
                }
            }

            // Status and answer are captured when the item is built, so entries logged before a
            // reply arrives keep whatever values the request held at that moment.
            this.ServerResponce = new ServerResponce(data.ServerStatusCode, data.ServerAnswer);
        }
    }

    /// <summary>
    /// Nothing here trims these lists; the three logs grow by one item for each signal for as long
    /// as the view lives.
    /// </summary>
    public List<QueueItem> CurrentQueue = new List<QueueItem>();
    public List<QueueItem> ClientQueueLog = new List<QueueItem>();
    public List<QueueItem> ServerQueueLog = new List<QueueItem>();
    public List<QueueItem> ServerAnswersLog = new List<QueueItem>();

    [Inject]
    public  SignalUpdatedRequestQueue jSignalUpdatedRequestQueue { get; set; }
    [Inject]
    public  SignalOnAddRequestToQueue jSignalOnAddRequestToQueue { get; set; }
    [Inject]
    public  SignalOnSendRequestToServer jSignalOnSendRequestToServer { get; set; }
    [Inject]
    public  SignalOnReciveAnswerFromServer jSignalOnReciveAnswerFromServer { get; set; }

    /// <summary>
    /// Runs after injection, so the four signals are already assigned when the listeners are added.
    /// </summary>
    [PostConstruct]
    public  void PostConstruct()
    {
        jSignalUpdatedRequestQueue.AddListener(UpdateCurrentQueueList);
        jSignalOnAddRequestToQueue.AddListener(UpdateClientQueueLogList);
        jSignalOnSendRequestToServer.AddListener(UpdateServerQueueLogList);
        jSignalOnReciveAnswerFromServer.AddListener(UpdateServerAnswerQueueLogList);
    }

    private  void UpdateCurrentQueueList(Queue<RequestData> requestQueue)
    {
        // The queue is copied to an array before the list is cleared and rebuilt, so CurrentQueue
        // becomes a fresh snapshot in dequeue order.
        var currentQueue = requestQueue.ToArray();
        CurrentQueue.Clear();

        foreach (var rd in currentQueue)
        {
            CurrentQueue.Add(new QueueItem(rd));
        }
    }

    private  void UpdateClientQueueLogList(RequestData requestData)
    {
        ClientQueueLog.Add(new QueueItem(requestData));
    }

    private  void UpdateServerQueueLogList(RequestData requestData)
    {
        ServerQueueLog.Add(new QueueItem(requestData));
    }

    private  void UpdateServerAnswerQueueLogList(RequestData requestData)
    {
        ServerAnswersLog.Add(new QueueItem(requestData));
    }
}
