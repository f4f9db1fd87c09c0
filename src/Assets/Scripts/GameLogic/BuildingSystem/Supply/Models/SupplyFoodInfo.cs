/*
 * Tracks one food supply run loaded from JSON and turns its end time into a local countdown. Init
 * must run after deserialization and injection. A launched supply starts a timer for the time left
 * until TimeOff, and an already finished one dispatches the ready-for-reward signal at once. When
 * the timer fires, the status becomes ReadyToCollectReward and the same signal goes out, so
 * listeners get one path for both cases.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Assets.LanraRa.UtilitesEngine;
using AllaVex.GameLogic.ServerCommunication.Models;

public class SupplyFoodInfo : ISupplyFoodInfo, IDisposable
{
    [Inject] public ITimerManager jTimerManager { get; set; }
    [Inject] public IServerTime jServerTime { get; set; }
    [Inject] public SignalOnSupplyReadyForReward jSignalOnSupplyReadyForReward { get; set; }

    [JsonProperty("time_off")]
    public long TimeOff { get; set; }

    [JsonProperty("status")]
    public SupplyFoodInfoStatus Status { get; set; }

    [JsonProperty("products")]
    public List<ISupplyFoodSlotItem> SupplyFoodSlotItems { get; set; }

    public long NonVerificatedTimeOff { get; set; }

    private ITimer _timer;

    public void Init()
    {
        switch (Status)
        {
            case SupplyFoodInfoStatus.SupplyLaunched:
                StartTimer();
                break;
            case SupplyFoodInfoStatus.ReadyToCollectReward:
                jSignalOnSupplyReadyForReward.Dispatch();
                break;
        }
    }

    private void StartTimer()
    {
        // Cancels any earlier timer first, so repeated Init calls leave only one countdown
        // running.
        Dispose();

        long currentTime = jServerTime.CurrentUTC;
        // Time left in the same units as both values, e.g. TimeOff 1000 and CurrentUTC 940 give
        // 60; a TimeOff already in the past gives a negative value.
        long timeOff = TimeOff - currentTime;
        _timer = jTimerManager.SetTimeout(timeOff, OnTimerFinished, false);
    }

    private void OnTimerFinished()
    {
        _timer.CancelTimeout();
        Status = SupplyFoodInfoStatus.ReadyToCollectReward;
        jSignalOnSupplyReadyForReward.Dispatch();
    }
    
    public void Dispose()
    {
        if (_timer != null)
        {
            if(_timer.IsEnabled)
                _timer.CancelTimeout();
            _timer = null;
        }
    }
}
