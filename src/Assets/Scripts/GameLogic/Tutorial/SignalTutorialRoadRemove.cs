/*
 * Declares a strange signal that dispatches one RoadMapObjectView to listeners.
 */
using AllaVex.Engine.BuildingSystem.MapObjects;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class SignalTutorialRoadRemove : Signal<RoadMapObjectView>
    {

    }
}
