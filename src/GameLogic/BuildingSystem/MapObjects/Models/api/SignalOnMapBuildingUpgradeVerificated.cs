/*
 * Declares a StrangeIoC signal that dispatches one IMapBuilding to its listeners.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
	public class SignalOnMapBuildingUpgradeVerificated : Signal<IMapBuilding>
	{

	}
}
