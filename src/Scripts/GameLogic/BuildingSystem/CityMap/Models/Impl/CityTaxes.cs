/*
 * Tracks the city's tax income: the coins accrued, the daily rate, and a countdown to full taxes
 * computed from the last collection time in Unix seconds. InitTaxes must run first, because it
 * stores the server, timer, debug and push-signal dependencies that every later step uses, then
 * fetches the current coins and starts the countdown. While the timer runs, each tick may poll the
 * server for fresh coin counts. When the timer expires, or when collection or resume resets it,
 * the countdown is recomputed from the wall clock, and listeners hear of changes through three
 * public signals.
 */
using System;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.signal.impl;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl
{
    public class CityTaxes
    {
        private bool _isReadyToCollect;
        private IServerCommunicator _serverCommunicator;
        private ITimerManager _timerManager;
        private IDebug _debug;
        private SignalPushReadyToTaxCollect _signalPushReadyToTaxCollect;
        private ITimer _taxTimer; 
        private bool _isWaitForServer;
        private bool _needUpdateCoinsValue;
        private float _lastUpdateCoinsTime;

        public Signal TaxesReadyForCollect = new Signal();
        public Signal CoinsValueUpdated = new Signal();
        public Signal<int> TaxesCollected = new Signal<int>();

        [JsonProperty("last_time_taxes")]
        public int CollectTaxesLastTime { get; private set; }

        [JsonProperty("taxes")]
        public int CoinsPerDay { get; set; }

        [JsonProperty("current")]
        public int CurrentCoins { get; set; }

        [JsonProperty("min_time")]
        public int MinTimeToCollect { get; set; }

        [JsonProperty("max_time")]
        public int FullTaxDuration { get; set; }

        /// <summary>
        /// The getter recomputes the flag from CurrentCoins on every read, so a value written
        /// through the private setter lasts only until the next read; after CollectTaxes sets
        /// CurrentCoins to 0, reads return false.
        /// </summary>
        public bool IsReadyToCollect
        {
            get
            {
                _isReadyToCollect = CurrentCoins > 0 ? true : false;           

                return _isReadyToCollect;
            }
            private set
            {
                _isReadyToCollect = value;
            }
        }

        /// <summary>
        /// Clears coins locally and stops the countdown before the server answers; the reply then
        /// stamps the new collection time, resets the polling throttle and restarts the countdown
        /// from that time.
        /// </summary>
        public void CollectTaxes()
        {
            IsReadyToCollect = false;
            CurrentCoins = 0;
            
            CancelTimer();

            _serverCommunicator.CollectTaxes((coins, time) =>
            {
                CollectTaxesLastTime = time;

                _lastUpdateCoinsTime = Time.time;

                StartTaxTimer();
                
                TaxesCollected.Dispatch(coins);
            });
        }

        public void InitTaxes(IServerCommunicator serverCommunicator, ITimerManager timerManager, SignalPushReadyToTaxCollect signalPushReadyToTaxCollect, IDebug debug)
        {
            _serverCommunicator = serverCommunicator;
            _timerManager = timerManager;
            _debug = debug;
            _signalPushReadyToTaxCollect = signalPushReadyToTaxCollect;

            _serverCommunicator.GetTaxesInfo((taxes) =>
            {              
                CurrentCoins = taxes.CurrentCoins;             
                
                StartTaxTimer();
            
            });
        }

        public void StartUpdateCoinsValue()
        {
            _needUpdateCoinsValue = true;
        }

        public void StopUpdateCoinsValue()
        {
            _needUpdateCoinsValue = false;
        }

        private void StartTaxTimer()
        {
            IsReadyToCollect = false;
            
            CancelTimer();

            int taxTime = GetTaxTime();

            // A zero or negative result means the full duration has already passed since the last
            // collection, so no timer is set and readiness is decided from the current coins
            // alone.
            if (taxTime <= 0)
            {
                TaxesFilled();
                return;
             }

            _debug.Log(String.Concat("TAX COMPLETE: ", taxTime, " seconds left"));

            _taxTimer = _timerManager.SetTimeout(taxTime, 1, TaxTimerFinished, TaxTimerTick, true);

            _signalPushReadyToTaxCollect.Dispatch(taxTime);
        }

        public void OnApplicationPause(bool isPaused)
        {
            // Cancels on both pause and resume; resuming restarts from the wall clock, so time
            // spent paused still counts toward the tax.
            CancelTimer();

            if (!isPaused)
            {
                StartTaxTimer();
            }
        }
        private void TaxTimerTick(float time)
        {
            if (NeedRequestTaxesInfo())
            {
                // Blocks further polls until this reply arrives; the callback clears the flag.
                _isWaitForServer = true;

                _serverCommunicator.GetTaxesInfo((taxes) =>
                {
                    if (taxes.CurrentCoins != CurrentCoins)
                    {
                        _lastUpdateCoinsTime = Time.time;

                        CurrentCoins = taxes.CurrentCoins;

                        IsReadyToCollect = CurrentCoins > 0 ? true : false;

                        CoinsValueUpdated.Dispatch();
                    }

                    if (IsReadyToCollect)
                    {
                        TaxesReadyForCollect.Dispatch();
                    }

                    _isWaitForServer = false;
                });
            }
        }

        /// <summary>
        /// Polls when no request is pending and either of two cases holds. In the first, taxes are
        /// not ready and more than MinTimeToCollect seconds have passed since collection; taxTime
        /// &lt; Full - Min is the same as now - last &gt; Min. In the second, live updates are on
        /// and one coin's worth of time has passed since the last change. For example, 1000 coins
        /// per day gives ceil(86.4) = 87 seconds, and 0 per day gives infinity, so the second
        /// branch never fires.
        /// </summary>
        private bool NeedRequestTaxesInfo()
        {
            int fullTaxes = FullTaxDuration - MinTimeToCollect;

            int taxTime = GetTaxTime();

            double coinsToSecond = Math.Ceiling((double)(86400f / CoinsPerDay));

            return !_isWaitForServer && (!IsReadyToCollect && taxTime < fullTaxes || _needUpdateCoinsValue && Time.time > _lastUpdateCoinsTime + coinsToSecond);
        }
  
        private int GetTaxTime()
        {
            // Example: a last collection at 1000, a full duration of 3600 and now = 2000 give 2600
            // seconds left.
            int currentTime = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

            int taxTime = CollectTaxesLastTime + FullTaxDuration - currentTime;

            return taxTime;
        }

        private void TaxTimerFinished()
        {
            CancelTimer();

            // TaxesFilled below runs at once with the coins already held locally; this reply only
            // overwrites CurrentCoins later and dispatches nothing.
            _serverCommunicator.GetTaxesInfo((taxes) =>
            {
                CurrentCoins = taxes.CurrentCoins;
                
                _isWaitForServer = false;
            });

            TaxesFilled();
        }



        private void CancelTimer()
        {
            if (_taxTimer == null)
            {
                return;
            }
            
            _taxTimer.CancelTimeout();
            
            _taxTimer = null;
        }

        private void TaxesFilled()
        {
            // No ready signal is sent when no coins have accrued.
            if (CurrentCoins > 0)
            {
                IsReadyToCollect = true;
                
                TaxesReadyForCollect.Dispatch();
            }

        }
    }
}
