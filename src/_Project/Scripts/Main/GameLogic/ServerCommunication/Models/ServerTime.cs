/*
 * Keeps a running estimate of server UTC time in seconds. SetTime takes a server timestamp as the
 * base and restarts a timer whose callback adds its current time to that base. The estimate is
 * corrected after an app pause and, when a sync interval is set, by periodic server requests.
 */
using System.Collections;
using Assets.LanraRa.UtilitesEngine;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.Utils.Services;
using UnityEngine;
using System;

namespace AllaVex.GameLogic.ServerCommunication.Models
{
    public class ServerTime : IServerTime
    {
        [Inject]
        public IServerCommunicator ServerCommunicator { get; set; }
        [Inject]
        public IRoutineRunner RoutineRunner { get; set; }
        [Inject]
        public IBuildSettings BuildSettings { get; set; }
        [Inject]
        public ITimerManager TimerManager { get; set; }
        [Inject]
        public GameManager.SignalOnApplicationPause jSignalOnApplicationPause { get; set; }

        private double _currentUTC;
        private double _startUTC;
        private ITimer _timer;
        private double _pauseStartTime;

        /// <summary>
        /// Rounded to the nearest second, so 1000.6 gives 1001.
        /// </summary>
        public long CurrentUTC => (long)Math.Round(_currentUTC);

        [PostConstruct]
        public void PostConstructInit()
        {
            jSignalOnApplicationPause.AddListener(OnApplicationPause);
            if (BuildSettings.ServerTimeSyncInterval > 0)
            {
                // The coroutine's loop has no exit, so once started it asks for the server time
                // after every interval.
                RoutineRunner.StartCoroutine(StartSyncingTimeWithServer(new WaitForSeconds(BuildSettings.ServerTimeSyncInterval)));
            }
        }

        public void SetTime(long utc)
        {
            _startUTC = utc;

            if (_timer == null)
            {
                _timer = TimerManager.SetTimeout(0.1F, OnTimerTick);
                // The timer is kept after it ends, so later SetTime calls can cancel and restart
                // this same object.
                _timer.IsReturnedToPullAfterEnd = false;
            }
            else
            {
                _timer.CancelTimeout();
                _timer.StartTimeout(0.1F, OnTimerTick);
            }
        }

        private void OnTimerTick(float currentTime)
        {
            _currentUTC = _startUTC + currentTime;
        }

        private void OnApplicationPause(bool isPaused)
        {
            // Before the first SetTime there is no time to adjust.
            if (_timer == null)
            {
                return;
            }

            if (isPaused)
            {
                _pauseStartTime = global::Facebook.Unity.Utilities.TotalSeconds(DateTime.UtcNow);
            }
            else
            {
                // On resume, the time spent paused, measured by the device's UTC clock, is added
                // and made the new base. The server is then asked for the real time, which
                // replaces this estimate when it arrives.
                _currentUTC += global::Facebook.Unity.Utilities.TotalSeconds(DateTime.UtcNow) - _pauseStartTime;
                SetTime((long)_currentUTC);
                ServerCommunicator.GetServerTime(OnServerTimeReceived);
            }
        }

        private IEnumerator StartSyncingTimeWithServer(WaitForSeconds waitForSeconds)
        {
            while (true)
            {
                yield return waitForSeconds;
                ServerCommunicator.GetServerTime(OnServerTimeReceived);
            }
        }

        private void OnServerTimeReceived(long time)
        {
            SetTime(time);
        }
    }
}
