/*
 * Declares a strange signal whose dispatch hands one MapObjectView to each listener.
 */
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class SignalTutorialOnConfirmConstruct : Signal<MapObjectView>
    {
    }
}
