/*
 * Road kinds keyed by explicit integer codes, so each value comes from its number and not from
 * where it is declared.
 */
namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Api
{
	public enum RoadLevelType{
		Simple = 0,
		EnterPoint = 200,
		Bridge = 100,
		HardRoad = 150,
		OrderDeskCrossExit = 151,
		OrderDeskExitToFakeMainRoad = 152
	}
}
