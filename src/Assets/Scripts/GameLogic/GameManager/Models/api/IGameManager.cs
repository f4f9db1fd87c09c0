namespace AllaVex.GameLogic.GameManager.Models.api
{
    using System.Collections.Generic;
    using Assets.LanraRa.Utilities;
    using BuildingSystem.CityCamera.Models.Api;
    using BuildingSystem.City.Models.Api;
    using Assets.Scripts.Engine.BuildingSystem.CityMap;
    using BuildingSystem.CityMap.Models.Api;
    using BuildingSystem.MapObjects.Api;
    using BuildingSystem.MapObjects.Models.api;
    using BuildingSystem.GlobalCityMap.Models;
    using Engine.BuildingSystem.GlobalCityMap;
    using Assets.Scripts.Engine.BuildingSystem.MapObjects;
    using PlayerProfile.Models.Api;
    using UnityEngine;

    /// <summary>
    /// Shared state for the city on screen: camera, city, profile, current selection, and the
    /// loaded sector map views. Most of it is settable from outside through this interface.
    /// </summary>
    public interface IGameManager
    {
        /// <summary>
        /// Goes with FriendCityInfo. The five-argument LoadCityMapSectorPreview is the only loader
        /// here that takes a FriendCity.
        /// </summary>
        bool IsFriendMode { get; }

        FriendCity FriendCityInfo { get; }

        ICamera CurrentCamera { get; set; }
        IUserCity CurrentUserCity { get; set; }
        Id<IPlayerProfile> CurrentProfileId { get; set; }
        IMapObject CurrentSelectedMapObject { get; set; }
        /// <summary>
        /// Keyed by sector id. Dictionary keys are unique, so there is at most one CityMapView per
        /// sector.
        /// </summary>
        Dictionary<Id<IBusinessSector>, CityMapView> CityMapViews { get; }
        MapObjectView CurrentSelectedObjectView { get; set; }
        /// <summary>
        /// Read-only here, unlike CurrentSelectedObjectView, so callers cannot set the last tapped
        /// view through this interface.
        /// </summary>
        MapObjectView LastTappedMapObjectView { get; }
        IGlobalCityMap GlobalCityMap { get; }
        GlobalCityMapView GlobalCityMapView { get; }
        bool IsMapObjectSelectEnable { get; set; }
        bool IsApplicationLoaded { get; }
        bool IsApplicationPaused { get; }
        int UpgradedDwellingHousesAmount { get; }
        int FinishedDwellingHousesAmount { get; }

        /// <summary>
        /// Loads City map sector preview.
        /// </summary>
        /// <param name="userId">Player Id.</param>
        /// <param name="cityId">City Id.</param>
        /// <param name="sectorId">Sector Id.</param>
        /// <param name="avaliableSectorsIDs">Sectors Id.</param>
        void LoadCityMapSectorPreview(Id<IPlayerProfile> userId,
            Id<IUserCity> cityId,
            Id<IBusinessSector> sectorId,
            List<Id<IBusinessSector>> avaliableSectorsIDs);

        /// <summary>
        /// Loads city map sector.
        /// </summary>
        /// <param name="userId">Player Id.</param>
        /// <param name="cityId">City Id.</param>
        /// <param name="sectorId">Sector Id.</param>
        /// <param name="avaliableSectorsIDs">Sectors Id.</param>
        void LoadCityMapSector(Id<IPlayerProfile> userId,
                               Id<IUserCity> cityId,
                               Id<IBusinessSector> sectorId,
                               List<Id<IBusinessSector>> avaliableSectorsIDs);

        /// <summary>
        /// Same as the four-argument preview load, plus a FriendCity. It is the only loader
        /// declared here that accepts one.
        /// </summary>
        void LoadCityMapSectorPreview(Id<IPlayerProfile> userId,
                 Id<IUserCity> cityId,
                 Id<IBusinessSector> sectorId,
                 List<Id<IBusinessSector>> avaliableSectorsIDs,
                               FriendCity friendCity);

        /// <summary>
        /// Loads the current user city map sector by cityId and sectorId.
        /// </summary>
        /// <param name="cityId">City Id.</param>
        /// <param name="sectorId">Sector Id.</param>
        void LoadCurrentUserCityMapSector(Id<IUserCity> cityId, Id<IBusinessSector> sectorId);

        /// <summary>
        /// Takes no ids, unlike the loaders, so the caller does not choose where it goes.
        /// </summary>
        void BackToTheHome();

        /// <summary>
        /// Gets the map by specified sectorId.
        /// </summary>
        /// <returns>CityMap.</returns>
        /// <param name="sectorId">Sector id.</param>
        ICityMap GetMap(Id<IBusinessSector> sectorId);

        /// <summary>
        /// Gets the map by specified world position.
        /// </summary>
        /// <returns>CityMap.</returns>
        /// <param name="worldPosition">World position.</param>
        ICityMap GetMap(Vector3 worldPosition);

        /// <summary>
        /// Gets the map view by specified sectorId.
        /// </summary>
        /// <returns>CityMapView.</returns>
        /// <param name="sectorId">Sector id.</param>
        CityMapView GetMapView(Id<IBusinessSector> sectorId);

        /// <summary>
        /// Registers the map view.
        /// </summary>
        /// <param name="view">View.</param>
        void RegisterMapView(CityMapView view);

        /// <summary>
        /// Counterpart of RegisterMapView for the single GlobalCityMapView property. It has no
        /// sector key, unlike CityMapViews.
        /// </summary>
        void RegisterGlobalCityMapView(GlobalCityMapView view);

        /// <summary>
        /// Clears the map view.
        /// </summary>
        void ClearMapViews();

        /// <summary>
        /// Determines whether this instance is sector locked the specified sectorId.
        /// </summary>
        /// <returns><c>true</c> if this instance is sector locked the specified sectorId; otherwise, <c>false</c>.</returns>
        /// <param name="sectorId">Sector id.</param>
        bool IsSectorLocked(Id<IBusinessSector> sectorId);
    }
}
