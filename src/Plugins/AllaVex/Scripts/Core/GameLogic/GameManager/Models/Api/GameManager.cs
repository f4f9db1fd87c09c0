/*
 * Holds the state of the city-map session: which profile's city is current, friend (preview) mode,
 * the loaded sector maps, the registered sector views, and the current selection and last tapped
 * object. Every sector load works the same way. It hides the shop panel, registers a one-shot
 * callback on the preloader cloud-show-ended signal, and then shows the preloader. When the cloud
 * is fully shown, the callback builds a LoadCityMapCommandData that shares the _loadedCityMaps
 * dictionary by reference and dispatches either the preview or the full load sequence.
 * FinishSequence closes each load by announcing the Town map. The listeners wired in PostConstruct
 * keep the selection, tap, pause and loaded flags current.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.SoundManager;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using Assets.Scripts.Engine.UI.Views.Popups;
using AllaVex.Engine.BuildingSystem.GlobalCityMap;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.City.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using UnityEngine;
using strange.extensions.injector.api;

namespace AllaVex.GameLogic.GameManager.Models.api {
    public class GameManager : IGameManager {
        /// <summary>
        /// Friend city shown in preview mode. The preview load callback sets it, BackToTheHome
        /// clears it, and friend-mode sector switches pass it back in.
        /// </summary>
        private FriendCity _friendCityInfo;
        /// <summary>
        /// Data from the latest preview load. In friend mode, LoadCurrentUserCityMapSector reads
        /// its UserCity and AvaliableSectorsIDs without a null check, so a preview load must have
        /// run first.
        /// </summary>
        private LoadCityMapCommandData _currentFriendCityMapData;

        /// <summary>
        /// Map models keyed by sector, passed by reference into every load's command data.
        /// FinishSequence requires a Town entry here and empties the dictionary after a preview.
        /// </summary>
        private readonly Dictionary<Id<IBusinessSector>, ICityMap> _loadedCityMaps =
            new Dictionary<Id<IBusinessSector>, ICityMap>();

        private bool _isMapObjectSelectEnable = true;

        /// <summary>
        /// Views keyed by sector id, filled by RegisterMapView and scanned by GetMap(Vector3).
        /// </summary>
        private Dictionary<Id<IBusinessSector>, CityMapView> _cityMapViews =
            new Dictionary<Id<IBusinessSector>, CityMapView>();

        public GameManager() {
        }

        /// <summary>
        /// True only when both the profile and CurrentProfileId are set and differ. A null
        /// CurrentProfileId therefore means own-city mode.
        /// </summary>
        public bool IsFriendMode {
            get {
                if (PlayerProfile == null || CurrentProfileId == null) {
                    return false;
                }

                return CurrentProfileId != PlayerProfile.Id;
            }
        }


        [Inject]
        public IPopupManager jPopupManager { get; set; }

        public IUserCity CurrentUserCity { get; set; }

        public FriendCity FriendCityInfo {
            get { return _friendCityInfo; }
        }

        public Id<IPlayerProfile> CurrentProfileId { get; set; }

        [Inject]
        public ICamera CurrentCamera { get; set; }

        public IMapObject CurrentSelectedMapObject { get; set; }

        public MapObjectView CurrentSelectedObjectView { get; set; }

        [Inject]
        public IBusinessSectorsData jSectorData { get; set; }

        public MapObjectView LastTappedMapObjectView { get; private set; }

        /// <summary>
        /// Reads through CurrentUserCity without a null check, so it needs a current city.
        /// IsSectorLocked depends on this.
        /// </summary>
        public IGlobalCityMap GlobalCityMap => CurrentUserCity.GlobalCityMap;

        public GlobalCityMapView GlobalCityMapView { get; private set; }

        public bool IsMapObjectSelectEnable {
            get { return _isMapObjectSelectEnable; }
            set { _isMapObjectSelectEnable = value; }
        }

        [Inject]
        public SignalOnCityMapLoaded SignalOnCityMapLoaded { get; set; }

        [Inject]
        public IPlayerProfile PlayerProfile { get; set; }

        [Inject]
        public IHardTutorial jHardTutorial { get; set; }


        [Inject]
        public SignalOnMapObjectChangedSelect jSignalOnMapObjectChangedSelect { get; set; }


        [Inject]
        public SignalOnUserBusinessSectorsUpdate jSignalOnUserBusinessSectorsUpdate { get; set; }


        [Inject]
        public SignalHideBuildingsShopPanel jSignalHideBuildingsShopPanel { get; set; }

        [Inject]
        public SignalOnMapObjectViewTap SignalOnMapObjectViewTap { get; set; }

        [Inject]
        public SignalOnLongTapMapObjectView SignalOnLongTapMapObjectView { get; set; }


        [Inject]
        public SignalLoadCityMapSequence jSignalLoadCityMapSequence { get; set; }

        [Inject]
        public SignalLoadPreviewCityMap jSignalLoadPreviewCityMap { get; set; }

        [Inject]
        public SignalOnFinishLoadCityMapSequence jSignalOnFinishLoadCityMapSequence { get; set; }


        [Inject]
        public FinishApplicationInitSignal OnFinishApplicationInitSignal { get; set; }

        [Inject]
        public ShowPreloaderSignal jShowPreloaderSignal { get; set; }

        [Inject]
        public SignalPreloaderCloudHideEnded jSignalPreloaderCloudHideEnded { get; set; }


        [Inject]
        public StepPreloaderSignal jStepPreloaderSignal { get; set; }

        [Inject]
        public SignalPreloaderCloudShowEnded SignalPreloaderCloudShowEnded { get; set; }

        [Inject]
        public ISoundManager jSoundManager { get; set; }

        [Inject]
        public SignalOnApplicationPause SignalOnApplicationPause { get; set; }

        [Inject]
        public IUIManager jUIManager { get; set; }

        public bool IsApplicationPaused { get; private set; }

        /// <summary>
        /// Counts Town dwelling houses with a level above 1. Levels 0, 1, 2, 3 give 2. It needs a
        /// current city, because the result of GetMap is used without a null check.
        /// </summary>
        public int UpgradedDwellingHousesAmount {
            get {
                var result = 0;
                var findAllMapObjects =
                    GetMap(BusinessSectorsTypes.Town.GetBusinessSectorId())
                        .FindAllMapObjects(MapObjectintTypes.DwellingHouse);
                if (findAllMapObjects != null)
                    for (var i = 0; i < findAllMapObjects.Count; i++) {
                        var building = findAllMapObjects[i];
                        if (building.Level > 1)
                            result++;
                    }

                return result;
            }
        }

        /// <summary>
        /// Same scan as above but counts level 1 and up. Levels 0, 1, 2, 3 give 3.
        /// </summary>
        public int FinishedDwellingHousesAmount {
            get {
                var result = 0;
                var findAllMapObjects =
                    GetMap(BusinessSectorsTypes.Town.GetBusinessSectorId())
                        .FindAllMapObjects(MapObjectintTypes.DwellingHouse);
                if (findAllMapObjects != null)
                    for (var i = 0; i < findAllMapObjects.Count; i++) {
                        var building = findAllMapObjects[i];
                        if (building.Level >= 1)
                            result++;
                    }

                return result;
            }
        }

        public Dictionary<Id<IBusinessSector>, CityMapView> CityMapViews => _cityMapViews;


        /// <summary>
        /// Delegates with a null friend city. A preview opened this way clears any stored friend
        /// info when its load callback runs.
        /// </summary>
        public void LoadCityMapSectorPreview(Id<IPlayerProfile> userId, Id<IUserCity> cityId, Id<IBusinessSector> sectorId
            , List<Id<IBusinessSector>> avaliableSectorsIDs) {
            jSignalHideBuildingsShopPanel.Dispatch();

            LoadCityMapSectorPreview(userId, cityId, sectorId, avaliableSectorsIDs, null);
        }

        public void LoadCityMapSectorPreview(Id<IPlayerProfile> userId, Id<IUserCity> cityId, Id<IBusinessSector> sectorId
            , List<Id<IBusinessSector>> avaliableSectorsIDs, FriendCity friendCity) {
            jSignalHideBuildingsShopPanel.Dispatch();

            // The one-shot listener is registered before the preloader is shown so it catches the
            // cloud-show-ended event. Nothing is loaded and no field changes until the cloud
            // covers the screen.
            SignalPreloaderCloudShowEnded.AddOnce(() => {
                jStepPreloaderSignal.Dispatch("Start load city sector");

                // Stored in a field, not a local, so later sector switches in friend mode can
                // reuse the friend's city and sector list.
                _currentFriendCityMapData = new LoadCityMapCommandData {
                    AvaliableSectorsIDs = avaliableSectorsIDs,
                    UserCity = cityId,
                    BusinessSectorId = sectorId,
                    PlayerProfileId = userId,
                    IsCurrentLoadedCity = CurrentUserCity != null && CurrentUserCity.Id == cityId,
                    LoadedCityMaps = _loadedCityMaps,
                    IsPreview = true
                };

                _friendCityInfo = friendCity;

                jSignalLoadPreviewCityMap.Dispatch(_currentFriendCityMapData);
            });

            jShowPreloaderSignal.Dispatch(LoaderPanelType.LoadSector);
        }


        /// <summary>
        /// In friend mode the cityId argument is ignored: it reloads the friend's city with the
        /// stored sector list and friend info. Otherwise it does a full load of the player's own
        /// city with the profile's available sectors.
        /// </summary>
        public void LoadCurrentUserCityMapSector(Id<IUserCity> cityId, Id<IBusinessSector> sectorId) {
            jSignalHideBuildingsShopPanel.Dispatch();

            if (IsFriendMode) {
                LoadCityMapSectorPreview(
                    CurrentProfileId,
                    _currentFriendCityMapData.UserCity,
                    sectorId,
                    _currentFriendCityMapData.AvaliableSectorsIDs,
                    _friendCityInfo);
            }
            else {
                LoadCityMapSector(PlayerProfile.Id, cityId, sectorId, PlayerProfile.AvailableBusinessSectors);
            }
        }


        /// <summary>
        /// Clears the friend info and then fully loads the Town map of the player's own city. It
        /// does not change CurrentProfileId, so IsFriendMode is not altered by this method itself.
        /// </summary>
        public void BackToTheHome() {
            _friendCityInfo = null;
            var userCity = PlayerProfile.UserCity;
            var townSector = jSectorData.GetBusinessSector("Town");
            // The Town sector is looked up by the name "Town". If the city has no map for that
            // sector, FirstOrDefault returns null and the next statement throws.
            var cityMap = userCity.CityMaps.FirstOrDefault(s => s.BusinessSectorId == townSector.BusinessSectorType);

            LoadCityMapSector(PlayerProfile.Id, userCity.Id, cityMap.BusinessSectorId,
                PlayerProfile.AvailableBusinessSectors);
        }

        public ICityMap GetMap(Id<IBusinessSector> sectorId) {
            // Returns null when there is no current city.
            return CurrentUserCity?.GetBusinessSectorById(sectorId);
        }

        /// <summary>
        /// Linear scan over registered views. It returns the model of the first view that contains
        /// the point, or null if none does.
        /// </summary>
        public ICityMap GetMap(Vector3 worldPosition) {
            foreach (var view in _cityMapViews) {
                if (view.Value.Contains(worldPosition)) {
                    return view.Value.CityMapModel;
                }
            }

            return null;
        }

        public CityMapView GetMapView(Id<IBusinessSector> sectorId) {
            // Returns null when no view is registered for the sector.
            _cityMapViews.TryGetValue(sectorId, out CityMapView result);
            return result;
        }

        /// <summary>
        /// The first view registered for a sector stays. A later view with the same SectorID is
        /// ignored rather than replacing it.
        /// </summary>
        public void RegisterMapView(CityMapView view) {
            if (!_cityMapViews.ContainsKey(view.SectorID))
                _cityMapViews.Add(view.SectorID, view);
        }

        public void RegisterGlobalCityMapView(GlobalCityMapView view) {
            GlobalCityMapView = view;
        }

        /// <summary>
        /// Clears the views held by the loaded map models. The _cityMapViews registry itself is
        /// left unchanged.
        /// </summary>
        public void ClearMapViews() {
            foreach (var cityMap in _loadedCityMaps) {
                cityMap.Value.ClearMapView();
            }
        }

        /// <summary>
        /// The heavy-industry sector follows the intercity road's lock state when a global map
        /// exists; a missing road counts as unlocked. Every other sector, and heavy industry
        /// without a global map, is locked when it is absent from the profile's available sectors.
        /// </summary>
        public bool IsSectorLocked(Id<IBusinessSector> sectorId) {
            if (GlobalCityMap != null && sectorId == BusinessSectorsTypes.HeavyIndustry.GetBusinessSectorId()) {
                var globalCityMap = GlobalCityMap;
                var intercityRoad = globalCityMap?.IntercityRoad;
                return intercityRoad != null && intercityRoad.IsLocked;
            }

            return !PlayerProfile.AvailableBusinessSectors.Contains(sectorId);
        }

        public bool IsApplicationLoaded { get; private set; }


        /// <summary>
        /// Same preloader-gated flow as the preview load, but with IsPreview false. The data is not
        /// stored and the friend info is left as is.
        /// </summary>
        public void LoadCityMapSector(Id<IPlayerProfile> userId, Id<IUserCity> cityId, Id<IBusinessSector> sectorId
            , List<Id<IBusinessSector>> avaliableSectorsIDs) {
            jSignalHideBuildingsShopPanel.Dispatch();

            SignalPreloaderCloudShowEnded.AddOnce(() => {
                jStepPreloaderSignal.Dispatch("Start load city sector");

                LoadCityMapCommandData data =
                    new LoadCityMapCommandData {
                        AvaliableSectorsIDs = avaliableSectorsIDs,
                        UserCity = cityId,
                        BusinessSectorId = sectorId,
                        PlayerProfileId = userId,
                        IsCurrentLoadedCity = CurrentUserCity != null && CurrentUserCity.Id == cityId,
                        LoadedCityMaps = _loadedCityMaps,
                        IsPreview = false
                    };

                jSignalLoadCityMapSequence.Dispatch(data);
            });

            jShowPreloaderSignal.Dispatch(LoaderPanelType.LoadSector);
        }

        /// <summary>
        /// Runs after injection, so the injected signals are set. This wires the listeners that
        /// keep this object's selection, tap, pause and loaded state current.
        /// </summary>
        [PostConstruct]
        public void PostConstruct() {
            jSignalOnMapObjectChangedSelect.AddListener(OnMapObjectSelectChanged);
            jSignalOnFinishLoadCityMapSequence.AddListener(FinishSequence);

            // One-shot: IsApplicationLoaded becomes true on the first init-finished dispatch and
            // is never reset here.
            OnFinishApplicationInitSignal.AddOnce(() => { IsApplicationLoaded = true; });

            SignalOnApplicationPause.AddListener(OnApplicationPause);

            SignalOnMapObjectViewTap.AddListener(OnMapObjectViewTapped);
            SignalOnLongTapMapObjectView.AddListener(OnMapObjectViewLongTapped);
        }

        /// <summary>
        /// A long tap records the tapped view just as a tap does. The index and position arguments
        /// are ignored.
        /// </summary>
        private void OnMapObjectViewLongTapped(int i, Vector3F vector3F, MapObjectView arg3) {
            LastTappedMapObjectView = arg3;
        }

        private void OnMapObjectViewTapped(MapObjectView mapObjectView) {
            LastTappedMapObjectView = mapObjectView;
        }

        private void OnApplicationPause(bool b) {
            IsApplicationPaused = b;
        }

        private void FinishSequence(LoadCityMapCommandData data) {
            // Read before any clearing, so the Town map is still dispatched after a preview
            // empties the dictionary. The indexer throws KeyNotFoundException if the load left no
            // Town entry.
            ICityMap cityMap = _loadedCityMaps[BusinessSectorsTypes.Town.GetBusinessSectorId()];

            if (data.IsPreview) {
                // After a preview the shared dictionary is emptied, so the next load starts with
                // no cached maps.
                _loadedCityMaps.Clear();
            }

            SignalOnCityMapLoaded.Dispatch(CurrentProfileId, CurrentUserCity, cityMap);

            jSignalOnUserBusinessSectorsUpdate.Dispatch(data.AvaliableSectorsIDs);
        }

        /// <summary>
        /// Activation selects the view and also marks it as last tapped. A deactivation only clears
        /// the selection if it comes from the currently selected view, so a late deselect from an
        /// older view cannot wipe a newer selection.
        /// </summary>
        private void OnMapObjectSelectChanged(MapObjectView sender, bool isActive) {
            if (isActive) {
                CurrentSelectedObjectView = sender;
                CurrentSelectedMapObject = sender.MapObjectModel;
                LastTappedMapObjectView = sender;
            }
            else {
                if (CurrentSelectedObjectView == sender) {
                    CurrentSelectedObjectView = null;
                    CurrentSelectedMapObject = null;
                }
            }
        }
    }
}
