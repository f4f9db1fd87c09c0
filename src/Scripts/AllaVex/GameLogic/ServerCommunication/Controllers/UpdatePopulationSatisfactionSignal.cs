/*
 * Declares a StrangeIoC signal whose Dispatch hands one IHappinessData value to every listener.
 */
using AllaVex.GameLogic.BuildingSystem.Happiness;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.ServerCommunication.Controllers
{
    public class UpdatePopulationSatisfactionSignal : Signal<IHappinessData>
    {
    }
}
