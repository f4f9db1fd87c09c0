/*
 * StrangeIoC signal type whose listeners receive the ICityMap concerned.
 */
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Controllers
{
	public class SignalOnFullClearMap : Signal<ICityMap>
	{
	}
}
