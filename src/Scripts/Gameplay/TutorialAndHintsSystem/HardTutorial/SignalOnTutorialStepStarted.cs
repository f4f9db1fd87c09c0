/*
 * Carries a step and the callback its view invokes when done.
 */
using System;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class SignalOnTutorialStepStarted : Signal<StepType, Action>
    {
    }
}
