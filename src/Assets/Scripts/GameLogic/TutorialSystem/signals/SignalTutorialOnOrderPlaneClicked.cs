/*
 * Parameterless StrangeIoC signal for a tutorial order-plane click; adds no members.
 */
using Assets.Scripts.GameLogic.TutorialSystem.api;
using strange.extensions.signal.impl;

namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    public class SignalTutorialOnOrderPlaneClicked : Signal
    {

    }
}
