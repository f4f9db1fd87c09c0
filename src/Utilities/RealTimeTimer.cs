/*
 * A pooled MonoBehaviour timer that measures wall-clock time from
 * TimeOptimizator.RealtimeSinceStartup, so game time scaling does not affect it. A StartTimeout
 * overload arms it, and Update advances elapsed time, firing the finish callback once and tick
 * callbacks repeatedly. CancelTimeout, OnPop and OnPush return it to an idle state; CancelTimeout
 * also hands it back to the pool when IsReturnedToPullAfterEnd is set. Debug strings and inspector
 * floats mirror the state for viewing in the editor.
 */
using System;
using Assets.LanraRa.Utilities.Pulls;
using Assets.LanraRa.UtilitesEngine;
using UnityEngine;

namespace AllaVex.Engine.Utilities {

    public class RealTimeTimer : GameObjectPullable, ITimer {
        private float _currentTime;
        private float _currentTickTime;

        private Action _onFinishedAction;
        private Action<float> _onTickAction;
        private float _lastFrameTime;

        [Tooltip("Для отладки, Метод, вызываемый по завершению таймера")]
        [SerializeField] private string _finishActionTest;
        [Tooltip("Для отладки, Объект, которому принадлежит таймер")]
        [SerializeField] private string _timerOwner;
        [Tooltip("Для отладки, Текущее время таймера")]
        [SerializeField] private float _inspectorCurrentTime;
        [Tooltip("Для отладки, Максимальное время таймера")]
        [SerializeField] private float _inspectorMaxTime;


        public bool IsEndless { get; private set; }
        public bool IsEnabled { get; private set; }
        public bool IsPaused { get; set; }
        public bool IsTicking { get; private set; }
        public bool IsReturnedToPullAfterEnd { get; set; }

        public float TimeoutDuration { get; private set; }
        public float TimeLeft{ get { return TimeoutDuration - CurrentTime; } }

        public float TimeoutTickDuration { get; private set; }
        public Action OnFinishedAction { get { return _onFinishedAction; } }

        public virtual float CurrentTime { get { return _currentTime; } }

        private float DeltaTime {
            get {
                float realtimeSinceStartup = TimeOptimizator.RealtimeSinceStartup;
                // Reading this property moves _lastFrameTime forward, so it must be read once per
                // frame. With last 10.00 and now 10.25 it returns 0.25; a second read in the same
                // frame returns about 0.
                float deltaTime = realtimeSinceStartup - _lastFrameTime;
                _lastFrameTime = realtimeSinceStartup;
                return deltaTime;
            }
        }
        public string Owner { get { return _timerOwner; } }

        public void StartTimeout(float durationTime, float tickTime, Action onFinishedAction, Action<float> onTickAction, bool isReturnedToPullAfterEnd) {
            // onFinishedAction must be non-null and bound to an object, since its Target is turned
            // into a string for the owner label.
            _timerOwner = onFinishedAction.Target.ToString();
            IsEndless = false;

            TimeoutDuration = durationTime;
            TimeoutTickDuration = tickTime;
            _onFinishedAction = onFinishedAction;
            _onTickAction = onTickAction;

            _currentTime = 0;
            _currentTickTime = 0;

            IsEnabled = true;
            IsPaused = false;

            _lastFrameTime = TimeOptimizator.RealtimeSinceStartup;
            IsReturnedToPullAfterEnd = isReturnedToPullAfterEnd;
            _finishActionTest = onFinishedAction.Target.ToString();
        }

        public void StartTimeout(float tickTime, Action<float> onTickAction) {
            _timerOwner = onTickAction.Target.ToString();
            // Endless mode never finishes and only the tick callback runs. TimeoutDuration is 0,
            // so TimeLeft grows more negative as time passes.
            IsEndless = true;

            TimeoutDuration = 0f;
            TimeoutTickDuration = tickTime;
           
            _onTickAction = onTickAction;

            _currentTime = 0;
            _currentTickTime = 0;

            IsEnabled = true;
            IsPaused = false;
            IsReturnedToPullAfterEnd = false;

            _lastFrameTime = TimeOptimizator.RealtimeSinceStartup;
        }

        public void StartTimeout(float durationTime, Action onFinishedAction, bool isReturnedToPullAfterEnd) {
            _timerOwner = onFinishedAction.Target.ToString();
            IsEndless = false;

            TimeoutDuration = durationTime;
            // A 0.5 s tick interval is set, but no tick callback is assigned by this overload.
            TimeoutTickDuration = 0.5f;
            _onFinishedAction = onFinishedAction;

            _currentTime = 0;
            _currentTickTime = 0;

            IsEnabled = true;
            IsPaused = false;

            _lastFrameTime = TimeOptimizator.RealtimeSinceStartup;
            IsReturnedToPullAfterEnd = isReturnedToPullAfterEnd;
            _finishActionTest = onFinishedAction.Target.ToString();
        }

        public void CancelTimeout() {
            _currentTime = 0;
            _currentTickTime = 0;

            TimeoutDuration = 0;
            TimeoutTickDuration = 0;
            _onFinishedAction = null;
            _onTickAction = null;

            IsEnabled = false;
            IsPaused = false;

            if(IsReturnedToPullAfterEnd)
                FreeObject();
        }

        protected virtual void Update() {
            if(!IsEnabled) return;
            if(IsPaused) {
                // Moving the reference time forward on each paused frame keeps the paused span out
                // of the next delta.
                _lastFrameTime = TimeOptimizator.RealtimeSinceStartup;
                return;
            }

            var deltaTime = DeltaTime;
            _currentTime += deltaTime;

            if(_currentTime >= TimeoutDuration && !IsEndless) {
                // The timer is disabled before the callback runs, so the callback can restart it.
                // If it is still disabled afterwards, CancelTimeout clears it and may return it to
                // the pool. With no finish callback, CancelTimeout is not called.
                _currentTime = 0;
                IsEnabled = false;

                if(_onFinishedAction != null) {
                    _onFinishedAction();
                    if(!IsEnabled)
                        CancelTimeout();
                }
            }

            // The epsilon check keeps a zero interval out of the loop below, which would otherwise
            // never end. After CancelTimeout the interval is 0, so no ticks follow the finish.
            if(TimeoutTickDuration > Mathf.Epsilon) {
                _currentTickTime += deltaTime;

                // Ticks catch up: an interval of 0.5 and a 1.2 s frame give two ticks and leave
                // 0.2, with both ticks receiving the same _currentTime.
                while(_currentTickTime >= TimeoutTickDuration) {
                    _currentTickTime -= TimeoutTickDuration;
                    if(_onTickAction != null)
                        _onTickAction(_currentTime);
                }
            }

            _inspectorCurrentTime = _currentTime;
            _inspectorMaxTime = TimeoutDuration;
        }

        public override void OnPop() {
            base.OnPop();

            // Both pool hooks clear the same fields, so a reused timer starts idle with no
            // callbacks.
            _currentTime = 0;
            _currentTickTime = 0;

            TimeoutDuration = 0;
            TimeoutTickDuration = 0;
            _onFinishedAction = null;
            _onTickAction = null;

            IsEnabled = false;
            IsPaused = false;
            _timerOwner = null;
            _finishActionTest = null;
        }

        public override void OnPush() {
            _currentTime = 0;
            _currentTickTime = 0;

            TimeoutDuration = 0;
            TimeoutTickDuration = 0;
            _onFinishedAction = null;
            _onTickAction = null;

            IsEnabled = false;
            IsPaused = false;
            _timerOwner = null;
            _finishActionTest = null;
            
            base.OnPush();
        }
    }
}
