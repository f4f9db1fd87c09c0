/*
 * Signal carrying a MapObjectView, dispatched with the view after its happiness area layout
 * changes.
 */
using AllaVex.Engine.BuildingSystem.MapObjects.PowerPlants;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects
{
    public class SignalOnMapObjectViewMoved : Signal<MapObjectView> { }
}
