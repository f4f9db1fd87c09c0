/*
 * Signal carrying one ISupplyFoodMapBuilding argument to its listeners on Dispatch.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using strange.extensions.signal.impl;

public class SignalOnSupplyVideoFilled : Signal<ISupplyFoodMapBuilding> {

}
