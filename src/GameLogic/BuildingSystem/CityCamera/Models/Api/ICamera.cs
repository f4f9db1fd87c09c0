/*
 * City camera contract. It holds bounds, position, angle, height, swipe and zoom sensitivities,
 * current zoom with its min and max, and a read-only zoom percent. Zoom and Swipe take direct
 * input, while SwipeTo, ZoomTo, FocusOnMapObject and AlignCamera move the camera to a target. Most
 * of the targeted methods take a CameraSwipeMode, an optional speed and a hard flag. IsDragBlocked
 * and SetZoomStatus expose on-off switches for dragging and zoom.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api
{
	public interface ICamera
	{
		#region Properies
        
		CameraBounds CameraBounds { get; set; }
		Vector3F Position { get; set; }
		Vector2F GetScreenDimentions { get; }
		
		float AngleDereees { get; set; }
		float CameraHeight { get; set; }
        
		float SwipeSensitivityMax { get; set; }
		float SwipeSensitivityMin { get; set; }
        
		float ZoomSensitivity { get; set; }
        
		float CurrentZoom { get; set; }
		float MinZoom { get; set; }
		float MaxZoom { get; set; }
		
		float CurrentZoomPercent { get; }
		
		#endregion
		
		#region Methods

		void SetZoomStatus(bool state);
		void Zoom(float zoomStrenght);
		/// <summary>
		/// speed defaults to -1 when left out, the same default every movement method in this
		/// interface uses.
		/// </summary>
		void AutoZoom(float zoomStrenght, float speed = -1, bool hardAutoZoom = false);
		void Swipe(Vector3F swipeDirection);
		
		/// <summary>
		/// SwipeTo has two overloads: this one takes a 3D direction and the next takes a 2D
		/// position.
		/// </summary>
		void SwipeTo(Vector3F swipeDirection, CameraSwipeMode mode, float speed = -1, bool hardAutoSwipe = false);
		void SwipeTo(Vector2F swipePosition, CameraSwipeMode mode, float speed = -1, bool hardAutoSwipe = false);
		/// <summary>
		/// ZoomTo can target a map position, a map object model or a global city view. The position
		/// overload takes zoomStrenght, while the other two take zoomPercent.
		/// </summary>
		void ZoomTo(Vector2F swipePosition, CameraSwipeMode mode, float zoomStrenght, float speed = -1, bool hardAutoSwipe = false);
		
		void ZoomTo(IMapObject target, CameraSwipeMode mode, float zoomPercent, float speed = -1, bool hardAutoSwipe = false);
		void ZoomTo(Engine.BuildingSystem.GlobalCityMap.AGlobalCityBuildingView view, CameraSwipeMode mode, float zoomPercent, float speed = -1, bool hardAutoSwipe = false);

		void FocusOnMapObject(IMapObject mapObject);
		void AlignCamera(ICityMap cityMap, CameraAlignPosition align, CameraSwipeMode mode, float speed = -1);
		bool IsDragBlocked { get; set; }

		#endregion
	}
}
