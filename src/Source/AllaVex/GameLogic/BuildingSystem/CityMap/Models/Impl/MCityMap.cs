/*
 * Holds a city map's objects, loaded from JSON, and keeps them indexed by id and by type while
 * placing them on the injected city grid. InitMap builds the map over several frames in a
 * coroutine and announces each placement and the finished build through signals. PreInitMap does
 * the same indexing and grid placement at once and sends no signals. Mounting, moving and deleting
 * change local state first and then send the change to the server communicator, whose callback
 * applies the server's road connection, energy and happiness results. Two flags keep loading from
 * repeating: _isStartInit guards InitMap until ClearMapView resets it, and _mapInit stops models
 * and caches from being built again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.SoundManager;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using Newtonsoft.Json;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.injector.api;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl
{
    public class MCityMap : ICityMap
    {
        /// <summary>
        /// Set once objects have their models and are cached, by either init path. Nothing in this
        /// class clears it, so later InitMap runs only place objects on the grid again.
        /// </summary>
        private bool                                                                                                  _mapInit        = false;
        /// <summary>
        /// Set when InitMap starts and cleared only by ClearMapView, so a second InitMap before
        /// that only runs its callback.
        /// </summary>
        private bool                                                                                                  _isStartInit    = false;
        /// <summary>
        /// Both indexes are kept in step with MapObjects by CacheMapObject and RemoveFromCache. An
        /// object with a negative MapID is stored under a new key once its building is committed.
        /// </summary>
        private readonly Dictionary< Id<IMapObject>, IMapObject >                                                      _mapObjectsById = new Dictionary< Id<IMapObject>, IMapObject >();
        /// <summary>
        /// Each type keeps a list in caching order. A list stays in the dictionary even after it is
        /// emptied.
        /// </summary>
        private readonly Dictionary < MapObjectintTypes, List< IMapObject > >                                         _mapObjectsByType = new Dictionary< MapObjectintTypes, List< IMapObject > >();

        /// <summary>
        /// Starts with an empty object list and locked-sector set, so the map can be used before
        /// any JSON fills it.
        /// </summary>
        public MCityMap()
        {
            MapObjects = new List< IMapObject >();
            SubSectors = new CityLockedSectors();
        }

        #region Json params

        /// <summary>
        /// This is the master list of objects. Every add and remove here is mirrored in the two
        /// indexes and the grid.
        /// </summary>
        [JsonProperty( "map_buildings" )]
        public List< IMapObject > MapObjects { get; set; }

        /// <summary>
        /// Both injected and read from JSON under electric_power.
        /// </summary>
        [Inject, JsonProperty( "electric_power" )]
        public IEnergyData EnergyData { get; set; }

        [JsonProperty( "map_size" )]
        public MapSize MapSize { get; set; }

        public Id< IUserCity > UserCityId { get; set; }

        public Id< IBusinessSector > BusinessSectorId { get; set; }

        public CityLockedSectors SubSectors { get; set; }

        #endregion

        /// <summary>
        /// Sound keys loaded through the sound manager when roads are mounted or deleted.
        /// </summary>
        protected string MountRoadSound  => @"draw_road";

        protected string DeleteRoadSound => @"del_road";

        #region Commands's Inject
        [Inject]
        public ISoundManager jSoundManager { get; set; }

        [Inject, JsonIgnore]
        public IDebug Debug { get; set; }

        [Inject, JsonIgnore]
        public IMapObjectsGenerator ObjectsGenerator { get; set; }

        [Inject]
        public IBuildSettings Settings { get; set; }

        [Inject]
        public IInjectionBinder InjectionBinder { get; set; }

        [Inject( ContextKeys.CONTEXT_VIEW )]
        public GameObject ContextGameObject { get; set; }

        [Inject, JsonIgnore]
        public ICityGrid CityGrid { get; set; }

        [Inject]
        public IHappinessData jHappinessData { get; set; }

        [Inject, JsonIgnore]
        public SignalOnMapObjectSettedOnMap SignalOnMapObjectSettedOnMap { get; set; }

        [Inject, JsonIgnore]
        public SignalOnInitMap SignalOnInitMap { get; set; }

        [Inject]
        public SignalOnBuildingSettingOnMap jSignalOnBuildingSettingOnMap { get; set; }

        [Inject, JsonIgnore]
        public SignalOnFullClearMap SignalOnFullClearMap { get; set; }

        [Inject]
        public SignalOnMapObjectUpgradedOnMap jSignalOnMapObjectUpgradedOnMap { get; set; }

        [Inject]
        public virtual IServerCommunicator ServerCommunicator { get; set; }

        [Inject]
        public SignalOnActionWithCurrency jSignalOnActionWithCurrency { get; set; }

        [Inject]
        public SignalOnMountObjects SignalOnMountObjects { get; set; }

        [Inject]
        public SignalOnDeleteRoads SignalOnDeleteRoads { get; set; }

        #endregion

        /// <summary>
        /// Roads are skipped. Example: building centers (2,4) and (6,8), plus any number of roads,
        /// give (4,6). A map that is empty or holds only roads returns (0,0) rather than dividing
        /// by zero.
        /// </summary>
        public Vector2F GetAverageBuildingsPosition()
        {
            Vector2F averagePosition = new Vector2F( 0, 0 );
            int      count           = 0;

            foreach ( IMapObject building in MapObjects )
            {
                if ( building.MapObjectType == MapObjectintTypes.Road )
                {
                    continue;
                }

                averagePosition += building.MapPositionCenter;

                count++;
            }

            if ( count > 0 )
            {
                return averagePosition/count;
            }

            return new Vector2F( 0, 0 );
        }

        /// <summary>
        /// Returns the first object of that type in caching order. It returns null when the type
        /// was never cached, and FirstOrDefault also gives null for an emptied list.
        /// </summary>
        public IMapObject FindMapObject( MapObjectintTypes type )
        {
            List< IMapObject > result;

            if ( _mapObjectsByType.TryGetValue( type, out result ) )
            {
                return result.FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Returns the cached list itself, so callers see later mounts and removals. The result is
        /// null when the type was never cached and may be empty after removals.
        /// </summary>
        public List< IMapObject > FindAllMapObjects( MapObjectintTypes type )
        {
            List< IMapObject > result;

            if ( _mapObjectsByType.TryGetValue( type, out result ) )
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Looks up by cell through CityGrid rather than through the id cache.
        /// </summary>
        public IMapObject GetMapObject( Vector2F position )
        {
            return CityGrid.GetMapObject( position );
        }

        public IMapObject GetMapObject( Id<IMapObject> id )
        {
            IMapObject result;

            if ( _mapObjectsById.TryGetValue( id, out result ) )
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Grid size comes from MapSize, so MapSize must be set before this call. The coroutine
        /// runs on the context view's MonoBehaviour, so the callback fires only after every object
        /// is placed, which may be frames later.
        /// </summary>
        public void InitMap( Action onInitCallback = null )
        {
            if ( _isStartInit )
            {
                if ( onInitCallback != null )
                {
                    onInitCallback();
                }

                return;
            }

            _isStartInit = true;

            Debug.Log( "Dispatch map", Color.green, true );

            CityGrid.Width   = MapSize.Width;
            CityGrid.Height  = MapSize.Height;
            CityGrid.CityMap = this;

            SignalOnInitMap.Dispatch( this );

            ContextGameObject.GetComponent< MonoBehaviour >().StartCoroutine( EInitMap( onInitCallback ) );
        }

        /// <summary>
        /// Works in batches. The counter passes 20 on the 21st object, which yields a frame, resets
        /// the counter to 0 and then handles that object. So the first frame places 20 objects and
        /// each later frame places 21. MapObjects must not change while this runs, because a List
        /// enumerator throws when the list is modified.
        /// </summary>
        private IEnumerator EInitMap( Action onInitCallback = null )
        {
            int instanetionsPerCycle = 20;
            int currentInstanetion   = 0;

            // When PreInitMap or an earlier run has already built the models and caches, only grid
            // placement and signals are repeated.
            if ( !_mapInit )
            {
                ClearCache();
            }

            foreach ( IMapObject mapObject in MapObjects )
            {
                currentInstanetion++;

                if ( currentInstanetion > instanetionsPerCycle )
                {
                    yield return null;

                    currentInstanetion = 0;
                }

                IMapObject mapObjectLocalCopy = mapObject;

                if ( !_mapInit )
                {
                    // The model for the object's type and level is applied before caching, and the
                    // sector id is taken from the map.
                    IMapObject mState = ObjectsGenerator.GetMapObjectModel( mapObjectLocalCopy.ObjectTypeID, mapObjectLocalCopy.Level );
                    mapObjectLocalCopy.OnInitOnMap( mState );

                    mapObjectLocalCopy.SectorId = BusinessSectorId;
                    mapObjectLocalCopy.InitializeBuildingTimers();

                    CacheMapObject( mapObjectLocalCopy );
                }

                CityGrid.SetMapObject( mapObjectLocalCopy.MapPosition, mapObjectLocalCopy );

                SignalOnMapObjectSettedOnMap.Dispatch( mapObjectLocalCopy.MapPosition, mapObjectLocalCopy, () => { } );
            }

            _mapInit = true;

            // Happiness is set up from the full list only after every object is on the grid. The
            // build-finished signal then goes out, and the callback runs last.
            jHappinessData.InitializeBuildingsWithHappiness( MapObjects );
            jSignalOnBuildingSettingOnMap.Dispatch( this );

            if ( onInitCallback != null )
            {
                onInitCallback();
            }
        }

        private void ClearCache()
        {
            _mapObjectsById.Clear();
            _mapObjectsByType.Clear();
        }

        /// <summary>
        /// Appends to the type list without checking for duplicates, so caching the same object
        /// twice lists it twice, while the id map just overwrites its entry.
        /// </summary>
        private void CacheMapObject( IMapObject mapObject )
        {
            List< IMapObject > result;

            if ( !_mapObjectsByType.TryGetValue( mapObject.MapObjectType, out result ) )
            {
                result = new List< IMapObject >();

                _mapObjectsByType.Add( mapObject.MapObjectType, result );
            }

            result.Add( mapObject );

            _mapObjectsById[ mapObject.MapID ] = mapObject;

            // A negative MapID marks an object the server has not yet confirmed. When it commits
            // with its new id, the old key is dropped only if it still points at this same object,
            // so a different object stored under that id is kept. The object is then stored under
            // its new id.
            if ( mapObject.MapID.Value < 0 )
            {
                mapObject.EventOnCommitBuilding.AddOnce( ( oldId, obj ) =>
                                                         {
                                                             IMapObject constructedObject = GetMapObjectById( oldId );

                                                             if ( ( constructedObject != null ) && ( constructedObject == obj ) )
                                                             {
                                                                 _mapObjectsById.Remove( oldId );
                                                             }

                                                             _mapObjectsById[ obj.MapID ] = obj;
                                                         } );
            }
        }

        /// <summary>
        /// Removes the entry under the object's current MapID and removes the object by reference
        /// from its type list. Objects that are not cached are ignored.
        /// </summary>
        private void RemoveFromCache( IMapObject mapObject )
        {
            _mapObjectsById.Remove( mapObject.MapID );

            List< IMapObject > result;

            if ( _mapObjectsByType.TryGetValue( mapObject.MapObjectType, out result ) )
            {
                result.Remove( mapObject );
            }
        }

        /// <summary>
        /// Synchronous form of the init loop. It sets the grid size, rebuilds the caches and places
        /// every object in one call, with no per-object, happiness or finished signals. It returns
        /// at once if the map is already initialized.
        /// </summary>
        public void PreInitMap()
        {
            if ( _mapInit )
            {
                return;
            }

            CityGrid.Width   = MapSize.Width;
            CityGrid.Height  = MapSize.Height;
            CityGrid.CityMap = this;

            ClearCache();

            foreach ( IMapObject mapObject in MapObjects )
            {
                IMapObject mapObjectLocalCopy = mapObject;

                if ( !_mapInit )
                {
                    IMapObject mState = ObjectsGenerator.GetMapObjectModel( mapObjectLocalCopy.ObjectTypeID, mapObjectLocalCopy.Level );
                    mapObjectLocalCopy.OnInitOnMap( mState );

                    mapObjectLocalCopy.SectorId = BusinessSectorId;
                    mapObjectLocalCopy.InitializeBuildingTimers();

                    CacheMapObject( mapObjectLocalCopy );
                }

                CityGrid.SetMapObject( mapObjectLocalCopy.MapPosition, mapObjectLocalCopy );
            }

            _mapInit = true;
        }

        public IMapObject GetMapObjectById( Id<IMapObject> mapId )
        {
            return GetMapObject( mapId );
        }

        public IMapObject GetMapObjectByPosition( Vector2F position )
        {
            return CityGrid.GetMapObject( position );
        }

        /// <summary>
        /// Returns zero both when the type was never cached and when its list is empty.
        /// </summary>
        public int GetMapObjectsCountByType( MapObjectintTypes mapObjectType )
        {
            List< IMapObject > mapObjects = FindAllMapObjects( mapObjectType );

            return mapObjects == null ? 0 : mapObjects.Count;
        }

        /// <summary>
        /// Removes every object and empties the list and caches, but leaves the grid and _mapInit
        /// as they are. ClearMapView clears the grid.
        /// </summary>
        public void ClearMap()
        {
            ClearCache();

            foreach ( IMapObject mapObject in MapObjects )
            {
                mapObject.RemoveMapObject();
            }

            MapObjects.Clear();
        }

        /// <summary>
        /// Resets _isStartInit so the next InitMap starts its coroutine again. Because _mapInit
        /// stays set, that run only places objects on the grid again and resends the signals.
        /// </summary>
        public void ClearMapView()
        {
            SignalOnFullClearMap.Dispatch( this );

            CityGrid.ClearGrid();

            _isStartInit = false;
        }

        /// <summary>
        /// The object's own MoveMapObject must succeed before the server is told. The server reply
        /// then confirms the move and refreshes happiness and energy data, where IsHappinessEnabled
        /// counts as true when it is above zero. The id must be in the cache.
        /// </summary>
        public bool MoveMapObject( Vector2F oldPosition, Vector2F newPosition, Id<IMapObject> mapObjectId )
        {
            IMapObject mapObject = GetMapObjectById( mapObjectId );

            if ( mapObject.MoveMapObject( oldPosition, newPosition ) )
            {
                // Sends the object's MapPosition as it stands after the local move.
                ServerCommunicator.MoveMapObject( mapObject.GetMapIDString, mapObject.MapPosition, ( result ) =>
                {
                    mapObject.MoveMapObjectVerificated( result );

                    jHappinessData.UpdateData( mapObject, result.IsHappinessEnabled > 0, result.HappinessConnectedBuildings, result.HappinessDisabledBuildings,
                                               result.EnergyСonnectedBuildings, result.EnergyDisconnectedBuildings, result.HappinessPercent );
                } );

                return true;
            }

            return false;
        }

        /// <summary>
        /// Grid placement decides success. Only after it succeeds is the object added to
        /// MapObjects, cached and told its position. On a busy cell nothing else changes and an
        /// error is logged.
        /// </summary>
        private bool TryMountObject( IMapObject mapObject, Vector2F toVector2F )
        {
            bool isSucces = CityGrid.SetMapObject( toVector2F, mapObject );

            if ( isSucces )
            {
                MapObjects.Add( mapObject );
                CacheMapObject( mapObject );

                mapObject.MountObject( toVector2F );
            }
            else
            {
                Debug.LogError( "Position +" + toVector2F + " is busy" );
            }

            return isSucces;
        }

        /// <summary>
        /// Happiness registration and the build currency event happen only after a successful
        /// mount. Objects without a price send no currency event.
        /// </summary>
        public void MountObject( IMapObject mapObject, Vector2F toVector2F )
        {
            if ( TryMountObject( mapObject, toVector2F ) )
            {
                jHappinessData.AddBuildingWithHappiness( mapObject );

                var priceObject = mapObject as IObjectWithPrice;

                if ( priceObject != null )
                {
                    jSignalOnActionWithCurrency.Dispatch( new SoftInfo( CurrencyConsumeActions.Build, priceObject.Price, mapObject.Name ) );
                }
            }
        }

        /// <summary>
        /// Mounts a batch locally, plays the road sound, then reports all positions to the server
        /// using the first object's sector and type for the whole batch. Positions are collected
        /// before mounting. A failed mount throws, which leaves the objects mounted before it in
        /// place and skips the server call.
        /// </summary>
        public void MountObjects( List< IMapObject > mapObject )
        {
            if ( mapObject.Count < 1 )
            {
                return;
            }

            List< Vector2F > vectors = mapObject.Select( m => m.MapPosition ).ToList();

            foreach ( IMapObject item in mapObject )
            {
                if ( !TryMountObject( item, item.MapPosition ) )
                {
                    throw new Exception( "Could not mount object: " + item );
                }
            }

            AudioClip clip = jSoundManager.LoadSfx( MountRoadSound );

            if ( clip != null )
            {
                jSoundManager.PlaySfx( clip );
            }

            // In the reply, data.Roads[i] commits mapObject[i], so the reply's order must match
            // the order of the positions sent. For an object with a negative id, this commit moves
            // its id-cache entry through the handler added in CacheMapObject.
            ServerCommunicator.BuildMapObjects( mapObject[ 0 ].SectorId, mapObject[ 0 ].ObjectTypeID, vectors, data =>
            {
                for ( int i = 0; i < data.Roads.Count; i++ )
                {
                    mapObject[ i ].CommitBuilding( data.Roads[ i ] );
                }

                // Road connection flags are set only on objects still in the id cache. Unknown ids
                // are skipped.
                foreach ( Id<IMapObject> id in data.Buildings.ExitToMainRoadBuildings )
                {
                    var result = GetMapObjectById( id );

                    if ( result != null )
                    {
                        result.IsConnectedToGeneralRoad = true;
                    }
                }

                foreach ( Id<IMapObject> id in data.Buildings.NotExitToMainRoadBuildings )
                {
                    var result = GetMapObjectById( id );

                    if ( result != null )
                    {
                        result.IsConnectedToGeneralRoad = false;
                    }
                }

                // The energy lists are skipped when the reply has them as null. Ids that are
                // missing, or whose objects do not support electricity, are ignored.
                if ( data.EnergyDisabledBuildings != null )
                {
                    foreach ( Id<IMapObject> id in data.EnergyDisabledBuildings )
                    {
                        var building = GetMapObjectById( id ) as IBuildingWithElectricity;

                        if ( building != null )
                        {
                            building.IsEnabledEnergy = false;
                        }
                    }
                }

                if ( data.EnergyEnabledBuildings != null )
                {
                    foreach ( Id<IMapObject> id in data.EnergyEnabledBuildings )
                    {
                        var obj = GetMapObjectById( id ) as IBuildingWithElectricity;

                        if ( obj != null )
                        {
                            obj.IsEnabledEnergy = true;
                        }
                    }
                }

                jHappinessData.UpdateData( data.HappinessConnectedBuildings, data.HappinessPercent, true );
            } );

            // Dispatched after the server call is made, while the reply callback may still run
            // later.
            SignalOnMountObjects.Dispatch( mapObject );
        }

        /// <summary>
        /// Does not remove the roads locally. It plays the sound and asks the server. In the reply
        /// it updates road connection flags on cached buildings, refreshes happiness, calls
        /// complete and then signals the deleted ids.
        /// </summary>
        public void DeleteRoad( List< Id<IMapObject> > roads, Action complete, Action cancel )
        {
            AudioClip clip = jSoundManager.LoadSfx( DeleteRoadSound );

            if ( clip != null )
            {
                jSoundManager.PlaySfx( clip );
            }

            ServerCommunicator.DeleteRoad( roads, result =>
            {
                if ( result.ExitToMainRoadBuildings != null )
                {
                    foreach ( Id<IMapObject> id in result.ExitToMainRoadBuildings )
                    {
                        var building = GetMapObjectById( id );

                        if ( building != null )
                        {
                            building.IsConnectedToGeneralRoad = true;
                        }
                    }
                }

                if ( result.NotExitToMainRoadBuildings != null )
                {
                    foreach ( Id<IMapObject> id in result.NotExitToMainRoadBuildings )
                    {
                        var building = GetMapObjectById( id );

                        if ( building != null )
                        {
                            building.IsConnectedToGeneralRoad = false;
                        }
                    }
                }

                jHappinessData.UpdateData( result.HappinessDisabledBuildings, result.HappinessPercent, true );

                complete();

                SignalOnDeleteRoads.Dispatch( roads );
            } );
        }

        /// <summary>
        /// The object upgrades itself first, so its new Level selects the matching model. That
        /// model is then applied, with the map's sector id, before the upgrade signal and the
        /// currency event go out. The id must be in the cache.
        /// </summary>
        public void UpgradeObject( Id<IMapObject> mapId, bool withProducts = false )
        {
            IMapObject mapObject = GetMapObjectById( mapId );

            mapObject.UpgradeObject( withProducts );

            IMapObject mState = ObjectsGenerator.GetMapObjectModel( mapObject.ObjectTypeID, mapObject.Level );
            mapObject.OnInitOnMap( mState );

            mapObject.SectorId = BusinessSectorId;

            jSignalOnMapObjectUpgradedOnMap.Dispatch( mapObject );

            var priceObject = mapObject as IObjectWithPrice;

            if ( priceObject != null )
            {
                jSignalOnActionWithCurrency.Dispatch( new SoftInfo( CurrencyConsumeActions.UpgradeBuilding, priceObject.Price, mapObject.Name ) );
            }
        }

        /// <summary>
        /// An unknown id gives null, which RemoveMapObject ignores.
        /// </summary>
        public void RemoveMapObjectById( Id<IMapObject> mapObject )
        {
            IMapObject result = GetMapObjectById( mapObject );
            RemoveMapObject( result );
        }

        /// <summary>
        /// If the grid returns null for the cell, nothing is removed.
        /// </summary>
        public void RemoveMapObjectOnCell( Vector2F position )
        {
            IMapObject mapObject = GetMapObjectByPosition( position );
            RemoveMapObject( mapObject );
        }

        /// <summary>
        /// Steps run in this order: index entries, master list, grid cell, happiness data, then the
        /// object's own cleanup. The grid cell is found from the object's MapPosition, so that must
        /// still hold the position where the object was placed.
        /// </summary>
        public void RemoveMapObject( IMapObject mapObject )
        {
            if ( mapObject == null )
            {
                return;
            }

            RemoveFromCache( mapObject );

            MapObjects.Remove( mapObject );
            CityGrid.RemoveMapObject( mapObject.MapPosition );
            jHappinessData.RemoveBuildingWithHappiness( mapObject );

            mapObject.RemoveMapObject();
        }
    }
}
