/*
 * StrangeIoC signal carrying a completed step's StepType, as StepCommandChooseSector dispatches
 * it.
 */
using strange.extensions.signal.impl;

namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    public class SignalOnTutorialStepCompleted : Signal<api.StepType>
    {

    }
}
