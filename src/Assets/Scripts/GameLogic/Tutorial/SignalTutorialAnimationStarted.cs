using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    /// <summary>
    /// Tell controller to start tutorial animation (road and buildings)
    /// </summary>
    public class StartTutorialSignal : Signal
    {
    }
}
