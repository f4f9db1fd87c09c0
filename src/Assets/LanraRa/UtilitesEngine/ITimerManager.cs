/*
 * Creates timers through three SetTimeout overloads whose parameters match ITimer.StartTimeout,
 * and returns the ITimer. The pool-return flag defaults to false.
 */
using System;

namespace Assets.LanraRa.UtilitesEngine
{
    public interface ITimerManager
    {
        ITimer SetTimeout(float durationTime, Action onFinishedAction, bool isReturnedToPullAfterEnd = false);
        ITimer SetTimeout(float durationTime, float tickTime, Action onFinishedAction, Action<float> onTickAction, bool isReturnedToPullAfterEnd = false);
        ITimer SetTimeout(float tickTime, Action<float> onTickAction);
    }
}
