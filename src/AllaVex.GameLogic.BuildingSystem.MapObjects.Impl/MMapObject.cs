/*
 * Models one building or road placed on a city map: its serialized state, its localized text, and
 * its construction or upgrade countdown. Build progress lives in currentBuildTime: a positive
 * value is seconds remaining, zero means finish at once, and a negative value means built.
 * StartBuildTimer starts the countdown on the injected timer manager, OnTickBuildTimer updates
 * progress, and FinishBuildingLocal marks the object built. Each stage is announced twice: through
 * injected app-wide signals and through per-instance Event* signals. Instances are created through
 * the injection binder and can be returned to an object pool.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using Newtonsoft.Json;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.UtilitesEngine.CustomDebugging;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.SoundManager;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers;

using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using UnityEngine;
using Break = Assets.LanraRa.Utilities.Break;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Impl
{
    /// <summary>
    /// Most dependencies are property-injected, so members that use them (timers, sounds, map and
    /// generator lookups) need injection to have run first.
    /// </summary>
    public class MMapObject : IMapObject
    {
        [JsonProperty("building_id")]
        public Id<IMapObjectType> ObjectTypeID { get; set; }

        [JsonProperty("building_logic_type")]
        public virtual MapObjectintTypes MapObjectType { get; set; }

        [JsonProperty("building_map_id")]
        public Id<IMapObject> MapID { get; set; }

        public Id<IBusinessSector> SectorId { get; set; }

        /// <summary>
        /// Builds the localization key from the type id; type 7 gives "OBJECT_BUILDING_7", and
        /// Description below gives "OBJECT_BUILDING_DSCR_7".
        /// </summary>
        public string Name { get { return Singleton<LocalizationMLS>.Instance.GetText(string.Format("OBJECT_BUILDING_{0}",ObjectTypeID.Value), false); } }
        public string Description { get { return Singleton<LocalizationMLS>.Instance.GetText(string.Format("OBJECT_BUILDING_DSCR_{0}", ObjectTypeID.Value), false); } }

        [JsonProperty("sector_ids")]
        public List<Id<IBusinessSector>> SectorIds { get; set; }

        [JsonProperty("categories")]
        public List<BuildingsCategories> Categories { get; set; }

        [JsonProperty("building_level")]
        public int Level { get; set; }

        [JsonProperty("building_position")]
        public Vector2F MapPosition { get; set; }

        [JsonProperty("dimensions")]
        public Vector2F Dimensions { get; set; }

        [JsonProperty("max_construction_time")]
        public int BuildMaxTime { get; set; }

        /// <summary>
        /// Seconds of construction left; IsConstructed, IsUpgradingNow, InitializeBuildingTimers,
        /// RemoveMapObject and FreeObject all branch on its sign.
        /// </summary>
        [JsonProperty("building_build_time")]
        protected int currentBuildTime { get; set; }

        /// <summary>
        /// Json.NET writes this field directly, so a deserialized value skips the
        /// IsConnectedToGeneralRoad setter and raises no road-change signal.
        /// </summary>
        [JsonProperty("exit_to_main_road")]
        private bool _isConnectedToGeneralRoad;

        [JsonProperty("open_popup_sound")]
        public string OpenPopupSound { get; set; }

        /// <summary>
        /// Per-instance signals, exposed through the Event* properties, let listeners follow one
        /// object without filtering the app-wide signals.
        /// </summary>
        protected Signal<IMapObject> _eventOnMapObjectBuildStarted = new Signal<IMapObject>();
        protected Signal<IMapObject> _eventOnMapObjectBuildFinished = new Signal<IMapObject>();
        protected Signal<IMapObject> _eventOnMapObjectBuildMoved = new Signal<IMapObject>();
        protected Signal<IMapObject> _eventOnBuildingRoadConnectionChanged = new Signal<IMapObject>();
        protected Signal<Id<IMapObject>, IMapObject> _eventOnCommitBuilding = new Signal<Id<IMapObject>, IMapObject>();

        /// <summary>
        /// Starts true, so an object counts as verified unless something sets it false.
        /// </summary>
        private bool _isVerificated = true;
        public bool IsVerificated
        {
            get { return _isVerificated; }
            set { _isVerificated = value; }
        }

        public bool IsConnectedToGeneralRoad
        {
            get { return _isConnectedToGeneralRoad; }
            set
            {
                bool stateChanged = _isConnectedToGeneralRoad != value;

                _isConnectedToGeneralRoad = value;

                // A false value dispatches even when unchanged, so every report of "not connected"
                // reaches listeners, while true dispatches only on a change.
                if (stateChanged || !value)
                {
                    // Only the injected signal is null-checked because it can be absent before
                    // injection; the per-instance signal exists from construction.
                    if (SignalOnBuildingRoadConnectionChanged != null)
                    {
                        SignalOnBuildingRoadConnectionChanged.Dispatch(this);
                    }
                    EventOnBuildingRoadConnectionChanged.Dispatch(this);
                }
            }
        }

        [Inject]
        public SignalOnBuildingRoadConnectionChanged SignalOnBuildingRoadConnectionChanged { get; set; }

        [Inject] 
        public SignalBuildFinishVerificated jSignalBuildFinishVerificated { get; set; }

        public virtual bool IsNeedRoad
        {
            get { return false; }
        }

        public virtual bool IsSkipped { get; set; }

        public virtual string GetMapIDString()
        {
            return MapID.Value.ToString();
        }

        public bool IsConstructed
        {
            // FinishBuildingLocal sets -1, so only a finished countdown counts as constructed;
            // zero still means pending.
            get { return currentBuildTime < 0; }
        }

        protected ITimer BuildTimer;

        public float BuildingPercentComplete
        {
            get;
            private set;
        }

        public Vector2F MapPositionCenter
        {
            get
            {
                var mapPositionCenter = MapPosition;
                return new Vector2F(mapPositionCenter.X + Dimensions.X*0.5F,
                    MapPosition.Y + Dimensions.Y*0.5F);
            }
        }

        public bool IsUpgradingNow
        {
            // Level 0 is the first construction, so any countdown at a higher level counts as an
            // upgrade.
            get { return currentBuildTime >= 0 && Level > 0; }
        }

        public int CurrentConstructTime
        {
            get
            {
                return currentBuildTime;
            }
        }

        public int CurrentLevelContructionTime
        {
            // While the hard tutorial is unfinished, an object with any build time takes 5
            // seconds; otherwise the time comes from the generator model for the current Level.
            get { return !jHardTutorial.IsTutorialCompleted && BuildMaxTime > 0 ? 5 : ConstructionTime(Level); }
        }

        public int NextLevelConstructionTime
        {
            // Always uses the generator, with no tutorial override.
            get { return ConstructionTime(Level+1); }
        }

        public int ConstructionTime(int level)
        {
            // Reads BuildMaxTime from the generator's prototype for this type and level, not from
            // this instance.
            return jMapObjectsGenerator.GetMapObjectModel(ObjectTypeID, level).BuildMaxTime;
        }
        
        [Inject]
        public virtual IInjectionBinder Binder { get; set; }

        [Inject]
        public SignalMoveMapObjectView SignalMoveMapObjectView { get; set; }

        [Inject]
        public SignalOnMapObjectBuildStarted SignalOnMapObjectBuildStarted { get; set; }

        [Inject]
        public SignalOnMapObjectBuildFinished OnMapObjectBuildingFinishedSignal { get; set; }

		[Inject]
		public SignalPushBuildingStarted jSignalPushBuildingStarted { get; set; }

		[Inject]
		public SignalPushBuildingFinished jSignalPushBuildingFinished { get; set; }

		[Inject]
		public SignalPushBuildUpgradeStarted jSignalPushBuildUpgradeStarted { get; set; }

		[Inject] 
		public SignalPushBuildUpgradeFinished jSignalPushBuildUpgradeFinished { get; set; }

        [Inject]
        public SignalOnMapObjectRemoved SignalOnMapObjectRemoved { get; set; }

        [Inject]
        public ITimerManager jTimerManager { get; set; }

        [Inject]
        public IDebug Debug { get; set; }

        [Inject]
        public virtual IGameManager GameManager { get; set; }

        [Inject]
        public IMapObjectsGenerator jMapObjectsGenerator { get; set; }

        [Inject]
        public ISoundManager jSoundManager { get; set; }

        [Inject]
        public IHardTutorial jHardTutorial { get; set; }


        public Signal<IMapObject> EventOnMapObjectBuildStarted
        {
            get
            {
                return _eventOnMapObjectBuildStarted;
            }
        }

        public Signal<IMapObject> EventOnMapObjectBuildFinished
        {
            get
            {
                return _eventOnMapObjectBuildFinished;
            }
        }

        public Signal<IMapObject> EventOnMapObjectBuildMoved
        {
            get
            {
                return _eventOnMapObjectBuildMoved;
            }
        }

        public Signal<IMapObject> EventOnBuildingRoadConnectionChanged
        {
            get
            {
                return _eventOnBuildingRoadConnectionChanged;
            }
        }

        public Signal<Id<IMapObject>, IMapObject> EventOnCommitBuilding
        {
            get
            {
                return _eventOnCommitBuilding;
            }
        }

        public virtual void OnInitOnMap(IMapObject prototype)
        {
            // Places the object using the prototype's static data; subclasses can override this to
            // add map-time setup.
            InitFromPrototype(prototype);
        }

        /// <summary>
        /// Copies only static per-level data; position, ids, build progress and road state stay
        /// unchanged.
        /// </summary>
        public virtual void InitFromPrototype(IMapObject prototype)
        {
            Dimensions = prototype.Dimensions;
            SectorIds = prototype.SectorIds;
            Level = prototype.Level;
            BuildMaxTime = prototype.BuildMaxTime;
            Categories = prototype.Categories;
            OpenPopupSound = prototype.OpenPopupSound;
        }

        /// <summary>
        /// Resumes from currentBuildTime as stored, for example from building_build_time: a
        /// positive value restarts the countdown with the remaining seconds, zero finishes now, and
        /// a negative value leaves the object built.
        /// </summary>
        public virtual void InitializeBuildingTimers()
        {
            if (currentBuildTime > 0)
            {
                StartBuildTimer(currentBuildTime);
            }
            else if (currentBuildTime == 0)
            {
                FinishBuildingLocal();
            }
        }

        protected virtual string MoveMapObjectSoundName
        {
            get
            {
                return "move_buildings";
            }
        }

        protected virtual string MountMapObjectSoundName
        {
            get
            {
                return "building_chosen_place";
            }
        }

        protected virtual string UpgradeMapObjectSoundName
        {
            get
            {
                return "building_upgrade";
            }
        }
        
        /// <summary>
        /// The move goes to the grid of the map for SectorId; the grid's result is returned, but
        /// the view signal, sound and moved event fire whether or not the grid accepted it.
        /// </summary>
        public virtual bool MoveMapObject(Vector2F oldPosition, Vector2F newPosition)
        {
            ICityMap citymap = GameManager.GetMap(SectorId);
            bool result = citymap.CityGrid.MoveMapObject(oldPosition, newPosition, this);

            // Sends the current MapPosition, which is not necessarily newPosition; it reflects
            // whatever the grid left in place.
            SignalMoveMapObjectView.Dispatch(MapPosition, this);

            AudioClip mapObjectMoveClip = jSoundManager.LoadSfx(MoveMapObjectSoundName);
            if(mapObjectMoveClip != null)
            {
                jSoundManager.PlaySfx(mapObjectMoveClip);
            }

            _eventOnMapObjectBuildMoved.Dispatch(this);
            return result;
        }

        public virtual void MoveMapObjectVerificated(MoveMapObjectResponce result)
        {

        }

        /// <summary>
        /// Mounting starts a full construction countdown for the current level and then plays the
        /// placement sound.
        /// </summary>
        public virtual void MountObject(Vector2F toVector2F)
        {
            StartBuilding(toVector2F);

            AudioClip mapObjectMountClip = jSoundManager.LoadSfx(MountMapObjectSoundName);
            if(mapObjectMountClip != null)
            {
                jSoundManager.PlaySfx(mapObjectMountClip);
            }
        }

        /// <summary>
        /// Replaces MapID and dispatches the old id with the object, so listeners keyed by the
        /// previous id can find and re-key it.
        /// </summary>
        public void CommitBuilding(Id<IMapObject> id)
        {
            Id<IMapObject> oldId = MapID;
            MapID = id;
            EventOnCommitBuilding.Dispatch(oldId, this);
        }

        #region Build

        protected virtual void StartBuilding(Vector2F toVector2F)
        {
            // Always starts from the full construction time for the current Level.
            StartBuildTimer(CurrentLevelContructionTime);
        }

        protected virtual void StartBuildTimer(int buildingTimeSeconds)
        {
            // _startTime holds the seconds already elapsed when resuming: with a 60-second level
            // time and 20 seconds left, it is 40.
            _startTime = (CurrentLevelContructionTime - buildingTimeSeconds);
            currentBuildTime = buildingTimeSeconds;
            SignalOnMapObjectBuildStarted.Dispatch(this);
            _eventOnMapObjectBuildStarted.Dispatch(this);

            // A non-positive duration skips the timer and push signals and finishes immediately,
            // though the start signals above have already fired.
            if (buildingTimeSeconds > 0)
            {
                // IsUpgradingNow reads currentBuildTime as set above, so at Level 0 the
                // building-started push is chosen, and at higher levels the upgrade-started push.
                if (!IsUpgradingNow)
                {
                    jSignalPushBuildingStarted.Dispatch(this);
                }
                else {
                    jSignalPushBuildUpgradeStarted.Dispatch(this);
                }
                // FinishBuildingLocal runs when the timeout ends and OnTickBuildTimer runs every
                // BUILD_TIMER_TICK_PERIOD; the handle is kept so removal or pooling can cancel it.
                BuildTimer = jTimerManager.SetTimeout(buildingTimeSeconds, BUILD_TIMER_TICK_PERIOD, FinishBuildingLocal, OnTickBuildTimer, true);
            }
            else
            {
                FinishBuildingLocal();
            }
        }

        private int _startTime;
        private const float BUILD_TIMER_TICK_PERIOD = .5f;

        protected virtual void OnTickBuildTimer(float currTime)
        {
            // Continuing the 60/20 example (_startTime 40), a tick passing 5 gives
            // currentBuildTime 60 - 5 - 40 = 15, and the next line gives (5 + 40) / 60 = 0.75.
            currentBuildTime = CurrentLevelContructionTime - (int)currTime - _startTime;
            BuildingPercentComplete = (currTime + _startTime) / CurrentLevelContructionTime;
        }

        protected virtual void FinishBuildingLocal()
        {
            // Setting -1 before FinishBuilding makes IsConstructed true and IsUpgradingNow false
            // for every finish handler.
            currentBuildTime = -1;
            FinishBuilding();
        }

        protected virtual void FinishBuilding()
        {
            // Level 0 is a first build and needs no prototype reload; its push is sent only when
            // the build actually took time, which leaves out instant builds.
            if (Level == 0)
            {
                if (CurrentLevelContructionTime > 0 )
                {
                    jSignalPushBuildingFinished.Dispatch(this);
                }
            }
            else if(MapObjectType != MapObjectintTypes.Road)
            {
                // After an upgrade, reloads the static data for the current Level from the
                // generator, so Dimensions, BuildMaxTime and the rest match the new level; roads
                // skip this.
                MapBuilding model = jMapObjectsGenerator.GetMapObjectModel(ObjectTypeID, Level) as MapBuilding;
                InitFromPrototype(model);
                
                if (CurrentLevelContructionTime > 0)
                {
                    jSignalPushBuildUpgradeFinished.Dispatch(this);
                }
            }

            // The finish signals fire on every path, including instant builds and roads.
            OnMapObjectBuildingFinishedSignal.Dispatch(this);
            _eventOnMapObjectBuildFinished.Dispatch(this);
        }

        protected virtual void BuildFinishVerificated(BuildingBuildResponce result)
        {
            IsVerificated = true;
            // Goes through the property setter, so a false or changed value raises the
            // road-connection signals before the verified signal.
            IsConnectedToGeneralRoad = result.Building.IsConnectedToGeneralRoad;
            jSignalBuildFinishVerificated.Dispatch(this);
        }
        #endregion

        #region Upgrade

        public virtual void UpgradeObject(bool withProducts = false)
        {
            AudioClip mapObjectUpgradeSfx = jSoundManager.LoadSfx(UpgradeMapObjectSoundName);
            if(mapObjectUpgradeSfx != null)
            {
                jSoundManager.PlaySfx(mapObjectUpgradeSfx);
            }

            // Sets the countdown before StartBuilding, so IsUpgradingNow is already true there for
            // Level above 0; Level itself is not changed here.
            currentBuildTime = CurrentLevelContructionTime;
            StartBuilding(MapPosition);
        }
        #endregion

        public virtual void RemoveMapObject()
        {
            // Cancels only while the countdown is running; a finished or zero-time build has no
            // live timeout to stop.
            if (BuildTimer != null && currentBuildTime > 0)
                BuildTimer.CancelTimeout();
            BuildTimer = null;
            SignalOnMapObjectRemoved.Dispatch(this);
        }

        public virtual object Clone()
        {
            // The new object comes from the binder, so its injected dependencies are in place
            // before CopyMembersTo runs.
            IMapObject result = Binder.GetInstance<IMapObject>();
            CopyMembersTo(result);
            return result;
        }

        /// <summary>
        /// Build progress, SectorId, the timer and the verified flag are not copied, so the clone
        /// starts with its own defaults for these.
        /// </summary>
        protected virtual void CopyMembersTo(IMapObject result)
        {
            result.ObjectTypeID = ObjectTypeID;
            result.MapID = MapID;
            // Position and size are rebuilt from their components, while SectorIds and Categories
            // are assigned as they are.
            result.MapPosition = new Vector2F(MapPosition.X, MapPosition.Y);
            result.Dimensions = new Vector2F(Dimensions.X, Dimensions.Y);
            result.SectorIds = SectorIds;
            result.MapObjectType = MapObjectType;
            result.Level = Level;
            result.BuildMaxTime = BuildMaxTime;
            // If result is an MMapObject, this goes through its setter and can raise its
            // road-connection signals.
            result.IsConnectedToGeneralRoad = IsConnectedToGeneralRoad;
            result.Categories = Categories;
            result.OpenPopupSound = OpenPopupSound;
        }

        #region IPullableObject

        public IObjectsPull pullSource { get; set; }
        public virtual void OnPop()
        {
        }

        public virtual void OnPush()
        {
        }

        /// <summary>
        /// Stops a running countdown, as in RemoveMapObject, so the pooled instance gets no more
        /// ticks or finish callbacks, then returns itself to the pool that issued it.
        /// </summary>
        public virtual void FreeObject()
        {
            if (BuildTimer != null && currentBuildTime > 0)
                BuildTimer.CancelTimeout();
            BuildTimer = null;
            pullSource.PushInstance(this);
        }

        public virtual void DestroyObject()
        {
        }

        #endregion
    }
}
