/*
 * Area-of-effect layout: Center is 0 and each corner has an explicit code from 1 to 4.
 */
namespace AllaVex.GameLogic.BuildingSystem.MapObjects
{
	public enum AoeLayout { Center, TopLeft = 3, BottomLeft = 1, TopRight = 4, BottomRight = 2 }
}
