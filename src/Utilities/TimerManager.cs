/*
 * Hands out RealTimeTimer instances from an injected pool and starts each one through the matching
 * StartTimeout overload. When no prefab was supplied, PostConstruct creates a container and a bare
 * timer object as the pool prefab, then initializes the pool with no preallocated instances.
 * GetTimer repeats that initialization if it has not happened yet, and parents each timer under
 * the container.
 */
using System;
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.Engine.Utilities;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace Assets.LanraRa.UtilitesEngine {
    public class TimerManager : ITimerManager {
        private Transform _timersContainer;

        public ITimer TimerPrefab { get; set; }
        [Inject] public IObjectsPull TimersPull { get; set; }

        [PostConstruct]
        public void PostConstract() {
            // When TimerPrefab is set from outside, _timersContainer stays null and issued timers
            // are parented to the scene root.
            if(TimerPrefab == null) {
                var container = new GameObject("TimersContainer");
                var timerPrefab = new GameObject("RealTimeTimer");
                TimerPrefab = timerPrefab.AddComponent<RealTimeTimer>();
                _timersContainer = container.transform;
                timerPrefab.transform.SetParent(_timersContainer);
            }

            if(!TimersPull.IsInstantiateed) {
                TimersPull.InstanitePull((IPullableObject)TimerPrefab, 0);
            }
        }

        public ITimer SetTimeout(float durationTime, Action onFinishedAction, bool isReturnedToPullAfterEnd = false) {
            ITimer result = GetTimer();
            result.StartTimeout(durationTime, onFinishedAction, isReturnedToPullAfterEnd);
            
            return result;
        }

        public ITimer SetTimeout(float durationTime, float tickTime, Action onFinishedAction, Action<float> onTickAction, bool isReturnedToPullAfterEnd = false) {
            ITimer result = GetTimer();
            result.StartTimeout(durationTime, tickTime, onFinishedAction, onTickAction, isReturnedToPullAfterEnd);

            return result;
        }

        public ITimer SetTimeout(float tickTime, Action<float> onTickAction) {
            ITimer result = GetTimer();
            result.StartTimeout(tickTime, onTickAction);

            return result;
        }

        private ITimer GetTimer() {
            if(!TimersPull.IsInstantiateed) {
                TimersPull.InstanitePull((IPullableObject)TimerPrefab, 0);
            }

            var result = TimersPull.GetInstance() as ITimer;
            (result as UnityEngine.Object as Component).transform.SetParent(_timersContainer);
            return result;
        }
    }
}
