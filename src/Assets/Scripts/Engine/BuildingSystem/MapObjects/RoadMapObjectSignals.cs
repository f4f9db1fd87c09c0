/*
 * Declares SignalRoadMapReselect, a StrangeIoC signal that carries no arguments.
 */
using strange.extensions.signal.impl;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    public class SignalRoadMapReselect : Signal { }
}
