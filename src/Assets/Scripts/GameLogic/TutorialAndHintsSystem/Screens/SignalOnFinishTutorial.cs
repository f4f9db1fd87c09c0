using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    //call when tutorial is over to switch state
    public class SignalOnFinishTutorial : Signal
    {
    }
}
