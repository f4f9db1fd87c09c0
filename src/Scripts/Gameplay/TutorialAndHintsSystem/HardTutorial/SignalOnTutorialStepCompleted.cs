/*
 * Carries the finished StepType once the server acknowledges completion.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class SignalOnTutorialStepCompleted : Signal<StepType>
    {
    }
}
