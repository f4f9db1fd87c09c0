/*
 * Parameterless signal; LocomotionController rebuilds its traffic whenever it fires.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.TrafficSystem
{
    public class SignalOnRoadsGraphChanged : Signal { }
}
