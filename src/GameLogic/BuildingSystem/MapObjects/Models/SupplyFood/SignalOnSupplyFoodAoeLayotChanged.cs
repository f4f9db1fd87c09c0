/*
 * Declares a StrangeIoC signal that dispatches one ISupplyFoodMapBuilding to its listeners.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood
{
	public class SignalOnSupplyFoodAoeLayotChanged : Signal<ISupplyFoodMapBuilding>
	{

	}
}
