/*
 * StrangeIoC signal type whose listeners receive one IMapObject.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Controllers
{
	public class SignalOnBuildStared : Signal<IMapObject>
	{
	}
}
