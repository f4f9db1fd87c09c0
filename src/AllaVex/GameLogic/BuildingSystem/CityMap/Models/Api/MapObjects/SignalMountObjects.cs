/*
 * StrangeIoC signal type whose listeners receive a whole list of IMapObject instances.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api
{
	public class SignalOnMountObjects : Signal<List<IMapObject>>
	{
	}
}
