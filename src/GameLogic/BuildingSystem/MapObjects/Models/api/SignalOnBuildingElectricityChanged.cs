/*
 * Declares a global-namespace StrangeIoC signal carrying an IMapObject and a boolean flag.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.signal.impl;

public class SignalOnBuildingElectricityChanged : Signal<IMapObject, bool>
{

}
