/*
 * Declares a poolable timer that exposes duration, time left, tick step, a finish action, and
 * endless, enabled and paused flags. It also exposes whether the timer returns to its pool when it
 * ends.
 */
using System;
using Assets.LanraRa.Utilities.Pulls;

namespace Assets.LanraRa.UtilitesEngine
{
    public interface ITimer
    :IPullableObject
    {
        bool IsEndless
        {
            get;
        }

        bool IsEnabled
        {
            get;
        }

        bool IsPaused
        {
            get;
            set;
        }

        bool IsReturnedToPullAfterEnd
        {
            get;
            set;
        }

        float TimeoutDuration
        {
            get;
        }

        float TimeLeft
        {
            get;
        }

        float TimeoutTickDuration
        {
            get;
        }

        Action OnFinishedAction
        {
            get;
        }

        /// <summary>
        /// The full overload takes a duration, a tick step, the finish and tick actions, and
        /// whether the timer goes back to its pool after ending.
        /// </summary>
        void StartTimeout(float durationTime, float tickTime, Action onFinishedAction, Action<float> onTickAction, bool isReturnedToPullAfterEnd);
        /// <summary>
        /// This overload has no duration and no finish action, only a tick step and a tick action.
        /// </summary>
        void StartTimeout(float tickTime, Action<float> onTickAction);
        /// <summary>
        /// This overload has a duration and a finish action but no tick step or tick action.
        /// </summary>
        void StartTimeout(float durationTime, Action onFinishedAction, bool isReturnedToPullAfterEnd);
        void CancelTimeout();
    }
}
