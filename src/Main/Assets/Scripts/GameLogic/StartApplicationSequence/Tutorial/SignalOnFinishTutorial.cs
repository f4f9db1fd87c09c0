/*
 * Parameterless StrangeIoC signal type; the declaration carries no payload or behaviour.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.StartApplicationSequence.Tutorial
{
    public class SignalOnFinishTutorial : Signal { }
}
