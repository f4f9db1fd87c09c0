/*
 * Declares a parameterless StrangeIoC signal for showing an achievement cup over a building.
 */
namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers
{
	using strange.extensions.signal.impl;

	public class SignalShowAchievementCupOverBuilding : Signal{ }
}
