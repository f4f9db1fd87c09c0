/*
 * Carries the new StepType each time HardTutorial changes the step.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class SignalOnTutorialStepChanged : Signal<StepType>
    {
    }
}
