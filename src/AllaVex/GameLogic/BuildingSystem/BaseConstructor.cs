/*
 * Abstract base for controllers that place and edit map objects. Subclasses supply the selection
 * and build-mode state through the abstract members, and this class holds the injected services
 * and signals they share. It finds the active city map from the selected model's sector, and it
 * has raycast helpers that turn a screen point into a ground hit and the city map under it.
 */
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem
{
	public abstract class BaseConstructor
	{
		/// <summary>
		/// Starts as the id -1 until a subclass assigns another.
		/// </summary>
		protected Id<IMapObject> MapId = new Id<IMapObject>(-1);
		
		protected bool _isBuildModeEnabled;

		
		public abstract bool IsCurrentlySelectObject { get; set; }

		public abstract bool IsBuildModeEnabled { get; set; }

		public abstract bool IsBuildNewBuilding { get; protected set; }


		public abstract MapObjectView SelectedObjectView { get; set; }

		public abstract IMapObject SelectedModel { get; set; }


		#region Injects

		[Inject]
		public IMapObjectsGenerator MapObjectsGenerator { get; set; }

		[Inject]
		public IGameManager GameManager { get; set; }

		[Inject]
		public IDebug Debug { get; set; }

		[Inject]
		public IHardTutorial jHardTutorial { get; set; }

		[Inject]
		public SignalRemoveMapObjectView jSignalRemoveMapObjectView { get; set; }

		[Inject]
		public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState { get; set; }

		[Inject]
        public SignalOnMapObjectSettedOnMap SignalOnMapObjectSettedOnMap { get; set; }

		#endregion

		public ICityMap CityMap 
		{
			// Null when nothing is selected; otherwise the map is looked up by the selected
			// model's sector on every read, not cached.
			get { return SelectedModel != null ? GameManager.GetMap(SelectedModel.SectorId) : null; }
		}

		public virtual bool IsAreaFree { get; protected set; }

		public abstract bool CreateMapObject(Id<IMapObjectType> id, Id<IBusinessSector> sectorID, Vector3F position = new Vector3F());

		/// <summary>
		/// Goes through the abstract setters, so each subclass setter runs, clearing the
		/// new-building flag before build mode.
		/// </summary>
		public virtual void SwithOffBuildingMode()
		{
			IsBuildNewBuilding = false;
			IsBuildModeEnabled = false;
		}

		public abstract void OnSelectMapObject(MapObjectView sender, bool isSelected);

		public abstract void ConfirmChangeObject();

		public abstract void CancelChangeObject();

		protected RaycastHit RaycastGround(Vector3F screenPoint)
		{
			// Bit mask for the layer named Ground, e.g. layer 8 gives 1 << 8 = 256, so only that
			// layer can be hit.
			var groundLayer = 1 << LayerMask.NameToLayer("Ground");
            return InputTools.RaycastScene(screenPoint.ToVector3(), groundLayer);
		}

		protected bool RaycastCityMap(Vector3F screenPoint, out RaycastHit hit, out ICityMap cityMap)
		{
			hit = RaycastGround(screenPoint);
			
			// No collider means nothing on the ground layer was hit; cityMap must still be
			// assigned because it is an out parameter.
			if (hit.collider == null)
			{
				cityMap = null;
				return false;
			}

			// True only when some city map covers the hit point; the hit is returned either way.
			cityMap = GameManager.GetMap(hit.point);
			return cityMap != null;
		}
	}
}
