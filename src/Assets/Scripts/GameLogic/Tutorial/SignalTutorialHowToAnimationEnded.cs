/*
 * Declares a strange signal with no payload, dispatched to every listener added to it.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class SignalTutorialHowToAnimationEnded : Signal
    {

    }
}
