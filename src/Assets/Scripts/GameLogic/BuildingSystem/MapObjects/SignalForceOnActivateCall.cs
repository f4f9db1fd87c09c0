/*
 * Declares a strange signal that dispatches one IMapObject to each listener added to it.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common {
    public class SignalForceOnActivateCall : Signal<IMapObject>
    {

    }
}
