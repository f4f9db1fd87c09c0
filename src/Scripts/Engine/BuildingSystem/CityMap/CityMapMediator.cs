/*
 * Routes map signals to one CityMapView, which shows a single business sector. Most handlers
 * compare the sector id of the map or object with the view's SectorID and ignore other sectors, so
 * views for several sectors can share one set of signals. Registration hands the view to the game
 * manager and subscribes the handlers, and OnRemove unsubscribes the same set. Map init builds the
 * grid, locks subsectors and disables road tile updates; the building-setting signal later enables
 * road updates and depth sorting.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using AllaVex.Engine.BuildingSystem.CityCamera;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using strange.extensions.mediation.impl;

namespace AllaVex.Engine.BuildingSystem.CityMap
{
    public class CityMapMediator :  Mediator
    {
		[Inject]
        public CityMapView CityMap { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public SignalOnMapObjectSettedOnMap SignalOnMapObjectSettedOnMap { get; set; }

        [Inject]
        public SignalRemoveMapObjectView SignalRemoveMapObjectView { get; set; }

        /// <summary>
        /// Carries moves of map objects and is handled by MoveObjectOnMap.
        /// </summary>
        [Inject]
        public SignalMoveMapObjectView MapObjectView { get; set; }

        [Inject]
        public SignalOnInitMap SignalOnInitMap { get; set; }
        
        [Inject]
        public SignalOnFullClearMap SignalOnFullClearMap { get; set; }
        
        [Inject]
        public SignalOnMapObjectUpgradedOnMap jSignalOnMapObjectUpgradedOnMap { get; set; }
        
        [Inject]
        public SignalOnBuildingSettingOnMap jSignalOnBuildingSettingOnMap { get; set; }

		[Inject]
		public SignalOnMapObjectRemoved SignalOnMapObjectRemoved { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();

            // The game manager gets the view before any listener is attached.
            this.jGameManager.RegisterMapView(this.CityMap);
            this.SignalOnInitMap.AddListener(OnInitMap);
            this.SignalOnFullClearMap.AddListener(OnFullClearMap);
            this.SignalRemoveMapObjectView.AddListener(OnRemoveMapObjectView);     
            this.SignalOnMapObjectSettedOnMap.AddListener(AddObjectOnMap);
            // The view's method is subscribed directly with no sector check. Removal passes the
            // same method group, so the delegates compare equal and it unsubscribes.
            this.jSignalOnMapObjectUpgradedOnMap.AddListener(CityMap.UpgradeMapObject);
            this.MapObjectView.AddListener(MoveObjectOnMap);
            this.jSignalOnBuildingSettingOnMap.AddListener(OnBuildingSettingOnMap);
            this.SignalOnMapObjectRemoved.AddListener(OnRemoveMapObject);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            this.SignalOnInitMap.RemoveListener(OnInitMap);
            this.SignalOnFullClearMap.RemoveListener(OnFullClearMap);
            this.SignalRemoveMapObjectView.RemoveListener(OnRemoveMapObjectView);
            this.SignalOnMapObjectSettedOnMap.RemoveListener(AddObjectOnMap);
            this.jSignalOnMapObjectUpgradedOnMap.RemoveListener(CityMap.UpgradeMapObject);
            this.MapObjectView.RemoveListener(MoveObjectOnMap);
            this.jSignalOnBuildingSettingOnMap.RemoveListener(OnBuildingSettingOnMap);
            this.SignalOnMapObjectRemoved.RemoveListener(OnRemoveMapObject);
        }

        /// <summary>
        /// Re-enables road tile updates that OnInitMap turned off, rebuilds roads, and then enables
        /// and runs depth sorting.
        /// </summary>
        private void OnBuildingSettingOnMap(ICityMap cityMap)
        {
            if (cityMap.BusinessSectorId != CityMap.SectorID)
            {
                return;
            }
            CityMap.RoadGrid.SetUpdateRoadTiles(true);
            CityMap.RoadGrid.UpdateRoads();
            CityMap.IsSortEnabled = true;
            CityMap.SortDepthObjects();
        }

        private void OnFullClearMap(ICityMap map)
        {
            if (map.BusinessSectorId != CityMap.SectorID)
            {
                return;
            }
            CityMap.ClearMap();
        }

        private void OnInitMap(ICityMap map)
        {
            if (map.BusinessSectorId != CityMap.SectorID)
            {
                return;
            }
            // Grid height is passed before width.
            CityMap.Initialize(map.CityGrid.Height, map.CityGrid.Width);
            // Each locked subsector is marked before the subsector grid is shown.
            for (int i = 0; i < map.SubSectors.LockedSectors.Count; i++)
            {
                LockedSector sector = map.SubSectors.LockedSectors[i];
                CityMap.SetLockedSubSector(sector.SubSector);
            }
            CityMap.ShowSubSectorsGrid();
            // Road tiles stay frozen until the building-setting signal arrives.
            CityMap.RoadGrid.SetUpdateRoadTiles(false);
        }

        private void OnRemoveMapObjectView(IMapObject mapObject)
        {
            if (mapObject.SectorId != CityMap.SectorID)
            {
                return;
            }
            CityMap.RemoveMapObject(mapObject.MapID);
        }

        /// <summary>
        /// The 2D map position becomes a ground-plane world point, with Y mapped to z. Example: (3,
        /// 5) becomes (3, 0, 5). The callback is passed through to the view.
        /// </summary>
        private void AddObjectOnMap(Vector2F position, IMapObject mapObject, System.Action callback)
        {
            if (mapObject.SectorId != CityMap.SectorID)
            {
                return;
            }
            UnityEngine.Vector3 pos = new UnityEngine.Vector3(position.X, 0, position.Y);
            CityMap.SetMapObject(pos, mapObject, callback);
        }

        private void MoveObjectOnMap(Vector2F newPosition, IMapObject mapObject)
        {
            if (mapObject.SectorId != CityMap.SectorID)
            {
                return;
            }
            UnityEngine.Vector3 pos = new UnityEngine.Vector3(newPosition.X, 0, newPosition.Y);
            CityMap.MoveMapObject(pos, mapObject);
        }
		
		/// <summary>
		/// Removes by MapID like OnRemoveMapObjectView, but is driven by SignalOnMapObjectRemoved
		/// and is virtual.
		/// </summary>
		public virtual void OnRemoveMapObject(IMapObject mapObject)
		{
			if (mapObject.SectorId != CityMap.SectorID)
			{
				return;
			}
			CityMap.RemoveMapObject(mapObject.MapID);
		}
    }
}
