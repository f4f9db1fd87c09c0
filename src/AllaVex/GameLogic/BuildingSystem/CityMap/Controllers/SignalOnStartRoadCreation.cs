/*
 * StrangeIoC signal type whose listeners receive a single int.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Controllers
{
	public class SignalOnStartRoadCreation : Signal<int>
	{
	}
}
