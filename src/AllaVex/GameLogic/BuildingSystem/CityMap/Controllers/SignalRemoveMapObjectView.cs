/*
 * StrangeIoC signal type whose listeners receive the IMapObject whose view is concerned.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Controllers
{
	public class SignalRemoveMapObjectView : Signal<IMapObject>
	{
	}
}
