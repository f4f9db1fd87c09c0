/*
 * Movement style passed to the camera's SwipeTo, ZoomTo and AlignCamera methods: Jump or Fly.
 */
namespace AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api
{
	public enum CameraSwipeMode
	{
		Jump,
		Fly
	}
}
