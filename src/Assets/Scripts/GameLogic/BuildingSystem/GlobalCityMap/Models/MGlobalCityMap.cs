/*
 * Holds the buildings of a player's global city map, read from JSON under "map_buildings", and
 * indexes them by map id. Init must run first: it stores the owning ids and, on its first call
 * only, binds each object to a model and a sector. On every call it caches one shortcut per
 * special building type, rebuilds the id index, dispatches the init signal and then starts
 * building timers. UpgradeObject finds objects only through that index, rebinds the upgraded model
 * and reports the upgrade and its price through signals. TryToGetMapObject and isGlobalBuilding
 * scan the list directly, so they do not depend on the index.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models
{
    public class MGlobalCityMap : IGlobalCityMap
    {
        /// <summary>
        /// Becomes true after the first Init, so later calls skip re-binding models and sector ids
        /// and only refresh the ids, shortcuts and index.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Rebuilt on every Init and read only by UpgradeObject, so an object reaches UpgradeObject
        /// only if it was in MapObjects during the last Init.
        /// </summary>
        private readonly Dictionary<Id<IMapObject>, IMapObject> _mapObjectsById =
            new Dictionary<Id<IMapObject>, IMapObject>();
        
        /// <summary>
        /// Filled by Newtonsoft deserialization and read at once by Init, so it must be non-null
        /// before Init is called.
        /// </summary>
        [JsonProperty("map_buildings")]
        public List<IMapObject> MapObjects { get; private set; }
        public Id<IPlayerProfile> UserId { get; private set; }
        public Id<IUserCity> UserCityId { get; private set; }
        public Id<IBusinessSector> BusinessSectorId { get; private set; }


        /// <summary>
        /// Typed shortcuts assigned in Init. Each holds the last object of its type in list order,
        /// and becomes null if the `as` cast fails. It keeps its previous value when no object of
        /// that type is present.
        /// </summary>
        public IPowerStationMapObject PowerStation { get; private set; }
        public ICasinoBuilding CasinoBuilding { get; private set; }
        public IBurgerBuilding BurgerBuilding { get; private set; }
        public ITradingShopBuilding TradingShopBuilding { get; private set; }
        public ITradingMarketBuilding TradingMarketBuilding { get; private set; }
        public IIntercityRoad IntercityRoad { get; private set; }
        
        [Inject]
        public IDebug jDebug { get; set; }
        [Inject]
        public IMapObjectsGenerator jObjectsGenerator { get; set; }
        [Inject]
        public SignalOnInitGlobalCityMap jSignalOnInitGlobalCityMap { get; set; }
        [Inject]
        public SignalOnMapObjectUpgradedOnMap jSignalOnMapObjectUpgradedOnMap { get; set; }
        [Inject]
        public SignalOnActionWithCurrency jSignalOnActionWithCurrency { get; set; }

        public void Init(Id<IPlayerProfile> userId, Id<IUserCity> userCityId, Id<IBusinessSector> businessSectorId)
        {
            UserId = userId;
            UserCityId = userCityId;
            BusinessSectorId = businessSectorId;
            
            // Cleared so a repeated Init drops entries for objects that have left the list.
            _mapObjectsById.Clear();
        
            for (var index = 0; index < MapObjects.Count; index++)
            {
                var mapObject = MapObjects[index];
                // On the first Init each object gets the generator's model for its type id and
                // current level, and is tagged with this map's sector.
                if (!_isInitialized)
                {
                    var model = jObjectsGenerator.GetMapObjectModel(mapObject.ObjectTypeID, mapObject.Level);
                    mapObject.OnInitOnMap(model);
                    mapObject.SectorId = BusinessSectorId;
                }

                switch (mapObject.MapObjectType)
                {
                    case MapObjectintTypes.PowerStation:
                        PowerStation = mapObject as IPowerStationMapObject;
                        break;
                    case MapObjectintTypes.Casino:
                        CasinoBuilding = mapObject as ICasinoBuilding;
                        break;
                    case MapObjectintTypes.Burger:
                        BurgerBuilding = mapObject as IBurgerBuilding;
                        break;
                    case MapObjectintTypes.TradingShop:
                        TradingShopBuilding = mapObject as ITradingShopBuilding;
                        break;
                    case MapObjectintTypes.TradingMarket:
                        TradingMarketBuilding = mapObject as ITradingMarketBuilding;
                        break;
                    case MapObjectintTypes.IntercityRoad:
                        IntercityRoad = mapObject as IIntercityRoad;
                        break;
                }
                
                // The indexer overwrites on a duplicate MapID instead of throwing, so the later
                // object in the list wins.
                _mapObjectsById[mapObject.MapID] = mapObject;
            }

            // Set and dispatched only after the whole list is indexed, so listeners find every
            // shortcut and id lookup in place.
            _isInitialized = true;
            jSignalOnInitGlobalCityMap.Dispatch(this);
            
            // Timers start only after the init signal has been dispatched.
            for (var index = 0; index < MapObjects.Count; index++)
            {
                var mapObject = MapObjects[index];
                mapObject.InitializeBuildingTimers();
            }
            
        }

        public void UpgradeObject(Id<IMapObject> mapId)
        {
            // An id that is not in the index is logged as an error, and nothing else happens.
            if (!_mapObjectsById.TryGetValue(mapId, out var mapObject))
            {
                jDebug.LogError("Failed to upgrade object in global city map by id: " + mapId);
                return;
            }
            
            // The object's own upgrade runs before the model lookup, so the lookup reads the level
            // as it stands after that call. The model and sector are then rebound just as in the
            // first Init.
            mapObject.UpgradeObject(false);
            var model = jObjectsGenerator.GetMapObjectModel(mapObject.ObjectTypeID, mapObject.Level);
            mapObject.OnInitOnMap(model);
            mapObject.SectorId = BusinessSectorId;
            
            jSignalOnMapObjectUpgradedOnMap.Dispatch(mapObject);
            
            // Only objects that carry a price report a currency action. It is tagged as
            // UpgradeBuilding with that price and the object's name.
            if (mapObject is IObjectWithPrice objectWithPrice)
            {
                jSignalOnActionWithCurrency.Dispatch(new SoftInfo(CurrencyConsumeActions.UpgradeBuilding, objectWithPrice.Price, mapObject.Name));
            }
        }
        
        /// <summary>
        /// Linear scan that returns the first object in list order with a matching type id. The out
        /// value is null when nothing matches.
        /// </summary>
        public bool TryToGetMapObject(Id<IMapObjectType> objectType, out IMapObject mapObject)
        {
            mapObject = null;
        
            for (var mainBuildingIndex = 0; mainBuildingIndex < MapObjects.Count; mainBuildingIndex++)
            {
                if (MapObjects[mainBuildingIndex].ObjectTypeID != objectType) continue;
            
                mapObject = MapObjects[mainBuildingIndex];
                return true;
            }
        
            return false;
        }
        
        /// <summary>
        /// Compares references against the list, so it answers correctly even before Init has built
        /// the index.
        /// </summary>
        public bool isGlobalBuilding(IMapObject mapObject)
        {
            for (var mainBuildingIndex = 0; mainBuildingIndex < MapObjects.Count; mainBuildingIndex++)
            {
                if (MapObjects[mainBuildingIndex] != mapObject) continue;
            
                return true;
            }
        
            return false;
        }
    }
}
