/*
 * Sides or center of a city map that ICamera.AlignCamera can align the camera to.
 */
namespace AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api
{
	public enum CameraAlignPosition
	{
		Top,
		Left,
		Right,
		Bottom,
		Center,
	}
}
