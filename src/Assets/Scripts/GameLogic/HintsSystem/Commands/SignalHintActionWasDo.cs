using strange.extensions.signal.impl;

namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    /// <summary>
    /// This signals MUST be dispatched when hint action completed
    /// </summary>
    public class SignalHintActionWasDo : Signal
    {

    }
}
