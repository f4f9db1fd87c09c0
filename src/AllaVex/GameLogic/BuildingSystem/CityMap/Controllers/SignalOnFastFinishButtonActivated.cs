/*
 * StrangeIoC signal type declared inline, carrying one MapObjectView to listeners.
 */
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Controllers
{
	public class SignalOnFastFinishButtonActivated : Signal<MapObjectView>{}
}
