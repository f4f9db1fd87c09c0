/*
 * Declares the hint system's StrangeIoC signals: launch carries a hint and a bool callback, click
 * and activity signals carry a bool, and turn-off carries the hint.
 */
using System;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class SignalLaunchHint : Signal<IHint, Action<bool>>
    {
    }

    public class SignalOnHintButtonClick : Signal<bool>
    {
    }

    public class SignalOnHintGoToButtonClicked : Signal
    {
    }

    public class SignalOnNeedToRestartHint : Signal
    {
    }

    public class SignalOnHintActivityChanged : Signal<bool>
    {
    }

    public class SignalTurnOffHint : Signal<IHint>
    {
    }
}
