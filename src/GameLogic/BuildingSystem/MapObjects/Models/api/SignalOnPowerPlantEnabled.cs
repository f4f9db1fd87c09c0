/*
 * Declares a StrangeIoC signal carrying an IPowerPlantMapObject together with the server's
 * BuildingBuildResponce.
 */
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
	public class SignalOnPowerPlantEnabled : Signal<IPowerPlantMapObject, BuildingBuildResponce>
	{

	}
}
