/*
 * Declares two strange signals: SwitchOffTutorialSignal dispatches one bool, and SignalActionWasDo
 * dispatches nothing.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class SwitchOffTutorialSignal : Signal<bool>
    {
    }
}

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class SignalActionWasDo : Signal
    {

    }
}
