/*
 * Queues asset bundle requests and hands them to AssetBundleManager, with a cap on how many are in
 * flight at once. Each success or failure callback lowers the in-flight count, runs the caller's
 * callback and calls RunQueueStep again to start more items. FinalCallback fires when a step finds
 * the queue empty and nothing still loading. Items are queued with AddBundleToQueue, and then
 * LoadQueue starts the first step.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.AssetBundles.Models.impl;
using UnityEngine;
 
public class QueueBundlesLoader
{
    public int ConnectionsNumber;
    public Action FinalCallback;
 
    private List<QueueItem> _queue = new List<QueueItem>();
    private int _currentConnections;
 
    public QueueBundlesLoader(int connectionsNumber, Action finalCallback = null)
    {
        ConnectionsNumber = connectionsNumber;
        FinalCallback = finalCallback;
    }
 
    public void AddBundleToQueue(string url, int version, Action<string, AssetBundle> callback, Action<string> onFailed)
    {
        QueueItem item = new QueueItem(url, version, callback, onFailed);
        _queue.Add(item);
    }
 
    public void LoadQueue()
    {
        // Values below one are raised to one.
        if (ConnectionsNumber < 1)
        {
            ConnectionsNumber = 1;
        }
        _currentConnections = 0;
        RunQueueStep();
    }
 
    private void RunQueueStep()
    {        
        while (_queue.Count > 0)
        {
            QueueItem curr = _queue[0];
            _queue.RemoveAt(0);
            AssetBundleManager.Instance.LoadAssetBundle(curr.Url, curr.Version, (url, data) =>
            {
                _currentConnections--;
                curr.Callback(url, data);
                RunQueueStep();
            }, url =>
            {
                _currentConnections--;
                curr.OnFailed(curr.Url);
                RunQueueStep();
            });
            _currentConnections++;
 
            // The check comes after the increment, so with ConnectionsNumber 2 a third load starts
            // before the loop breaks.
            if (_currentConnections > ConnectionsNumber)
            {
                break;
            }
        }
 
        // Every completion re-enters RunQueueStep, so the step that finishes the last outstanding
        // load triggers FinalCallback. With an empty queue, LoadQueue fires it at once.
        if (FinalCallback != null && _currentConnections == 0)
        {
            FinalCallback();
        }
    }
 
    #region Nested type: QueueItem
 
    /// <summary>
    /// Holds one queued request with its version and the callbacks for success and failure.
    /// </summary>
    private class QueueItem
    {
        public readonly string Url;
        public readonly int Version;
        public readonly Action<string, AssetBundle> Callback;
        public readonly Action<string> OnFailed;
 
        public QueueItem(string url, int version, Action<string, AssetBundle> callback, Action<string> onFailed)
        {
            Url = url;
            Version = version;
            Callback = callback;
            OnFailed = onFailed;
        }
    }
 
    #endregion
}
