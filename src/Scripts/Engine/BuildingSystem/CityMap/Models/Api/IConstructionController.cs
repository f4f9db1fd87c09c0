/*
 * Build-mode controller. It creates a map object of a type and level in a sector, places it at a
 * new position, then confirms or cancels the change. Read-only flags report the mode, selection,
 * road creation and whether the target area is free.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api
{
	public interface IConstructionController
	{
		bool IsRoadBuildingMode { get; }
		 bool IsBuildModeEnabled { get; }
         
		 bool IsCurrentlySelectObject { get; }
         
		 Assets.Scripts.Engine.BuildingSystem.MapObjects.MapObjectView SelectedObjectView { get; }
		 IMapObject SelectedModel { get; }
         
		 bool IsCreateRoad { get; }
		
		 /// <summary>
		 /// position defaults to a default Vector3F, and the bool result reports whether creation
		 /// happened.
		 /// </summary>
		 bool CreateMapObject(Id<IMapObjectType> id, int level, Id<GameLogic.BuildingSystem.City.Models.Api.IBusinessSector> sectorID, Vector3F position = new Vector3F());

         void PlaceMapObject(Vector2F newPosition);

         void ConfirmChangeObject();

         void CancelChangeObject();
         
         bool IsAreaFree { get; }
	}
}
