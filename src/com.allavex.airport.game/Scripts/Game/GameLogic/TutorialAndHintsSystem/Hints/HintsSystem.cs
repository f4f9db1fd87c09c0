/*
 * Chooses and schedules contextual gameplay hints once the hard tutorial is done and the player is
 * not in friend mode. Many game signals call RelaunchTimer, which turns off any active hint,
 * cancels the pending timer and starts a new five-second timeout unless a soft tutorial is
 * running. When the timeout fires, ShowHint asks GetMostPriorityHint for a hint. That method walks
 * priority levels from lowest number upward and picks one match at random from the first level
 * with any. FindTroublesForHintType checks the game state for each hint type, and a per-type
 * counter in PlayerPrefs stops a type from being offered again once its count goes past the
 * balance maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.ExternalServices.Model.api;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.CityOrderDesks;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.OrderDesks;
using AllaVex.GameLogic.Achievements;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;
using AllaVex.GameLogic.Utilities;
using strange.extensions.injector.api;
using strange.extensions.signal.api;
using UnityEngine;


namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    /// <summary>
    /// Hint controller wired through property injection; all collaborators and signals below are
    /// set by the injector before PostConstruct runs.
    /// </summary>
    public class HintsSystem : IHintsSystem
    {
        /// <summary>
        /// Supplies the count stored in _questsCount, which is the only input to the
        /// NewQuestAvailable check.
        /// </summary>
        [Inject]
        public OnQuestNotificationChanged jOnQuestNotificationChanged { get; set; }

        #region INJECTIONS

        [Inject]
        public SignalTurnOffHint jSignalTurnOffHint { get; set; }

        [Inject]
        public SignalOnHintActivityChanged jSignalOnHintActivityChanged { get; set; }

        /// <summary>
        /// Together with the two signals after it, this is one of the three signals that call
        /// RelaunchTimer whatever the current hint is, so they can start the hint cycle while
        /// CurrentHint is still null.
        /// </summary>
        [Inject]
        public SignalActionWasDo jSignalActionWasDo { get; set; }

        [Inject]
        public SignalLaunchHint jSignalLaunchHint { get; set; }

        [Inject]
        public FinishApplicationInitSignal jFinishApplicationInitSignal { get; set; }

        [Inject]
        public SignalOnFinishTutorial jSignalOnFinishTutorial { get; set; }


        [Inject]
        public Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers.SignalOnMineProduceSlotStarted jSignalOnMineProduceSlotStarted { get; set; }



        [Inject]
        public SignalOnBuildingRoadConnectionChanged jSignalOnBuildingRoadConnectionChanged { get; set; }

        [Inject]
        public OnProductProduceAndCollectSignal jOnProductProduceAndCollectSignal { get; set; }

        [Inject]
        public SignalFactoryProduceSlotStarted jSignalFactoryProduceSlotStarted { get; set; }

        [Inject]
        public SignalOnBuildStared jSignalOnBuildStared { get; set; }

        [Inject]
        public SignalOnQuestComplete jSignalOnQuestComplete { get; set; }

        [Inject]
        public SignalOnRewardClaimed jSignalOnRewardClaimed { get; set; }

        [Inject]
        public SignalOnSectorsOrderSended jSignalOnSectorsOrderSended { get; set; }

        [Inject]
        public SignalOnCinenaVideoWatched jSignalOnCinenaVideoWatched { get; set; }

        [Inject]
        public SignalOnBuildingElectricityChanged jSignalOnBuildingElectricityChanged { get; set; }

        /// <summary>
        /// Used as a factory: each candidate hint is a fresh IHint taken from this binder, so a
        /// hint's BalanceData comes from whatever the binder supplies, not from this class.
        /// </summary>
        [Inject]
        public IInjectionBinder jInjectionBinder { get; set; }

        /// <summary>
        /// Each hint type has its own on/off flag in HintsSettings, and FindTroublesForHintType
        /// returns null at once for a disabled type.
        /// </summary>
        [Inject]
        public IBuildSettings jBuildSettings { get; set; }

        [Inject]
        public ITimerManager jTimerManager { get; set; }

        [Inject]
        public IDebug jDebug { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public IAdsWrapper jAdsWrapper { get; set; }

        [Inject]
        public ISoftTutorial jSoftTutorial { get; set; }

        [Inject]
        public IHardTutorial jHardTutorial { get; set; }

        [Inject]
        public IUserQuestData jUserQuestData { get; set; }

        [Inject]
        public IUserAchievementsData jUserAchievementsData { get; set; }

        /// <summary>
        /// Source of the order desk and slot data scanned for the YouAreReadyToCompleteOrder hint.
        /// </summary>
        [Inject]
        public IOrderDesks jOrderDesks { get; set; }

        [Inject]
        public ISectorStatusUtil jSectorStatusUtil { get; set; }

        #endregion


        /// <summary>
        /// Delay handed to jTimerManager.SetTimeout between a relaunch and the next ShowHint; the
        /// comment marks the unit as seconds.
        /// </summary>
        private int _timeToShowHint = 5;//seconds

        /// <summary>
        /// Priority table: the int is the level, and a lower level is checked first. Types that
        /// share a level compete at random. For example, if nothing at level 0 applies but
        /// CollectProductPlease and IncreaseWarehouse both do, either one may be shown. A HintType
        /// missing from this table is never chosen by GetMostPriorityHint.
        /// </summary>
        private readonly List<KeyValuePair<int, HintType>> _hintsPriorities = new List<KeyValuePair<int, HintType>>
        {
            new KeyValuePair<int, HintType>(0, HintType.YouNeedElectricity),
            new KeyValuePair<int, HintType>(0, HintType.ShouldConnectBuildingToMainRoad),
            new KeyValuePair<int, HintType>(1, HintType.CollectProductPlease),
            new KeyValuePair<int, HintType>(1, HintType.WeAreReadyToStartProduction),
            new KeyValuePair<int, HintType>(1, HintType.IncreaseWarehouse),
            new KeyValuePair<int, HintType>(2, HintType.NewQuestAvailable),
            new KeyValuePair<int, HintType>(2, HintType.ClaimRewardForQuest),
            new KeyValuePair<int, HintType>(2, HintType.ClaimRewardForAchievement),
            new KeyValuePair<int, HintType>(2, HintType.YouAreReadyToCompleteOrder),
            new KeyValuePair<int, HintType>(3, HintType.NewBuildingsAreAvailable),
            new KeyValuePair<int, HintType>(3, HintType.LetsWatchVideos)
        };

        /// <summary>
        /// Last value received from jOnQuestNotificationChanged; it stays 0 until that signal
        /// fires.
        /// </summary>
        private int _questsCount;

        #region PUBLIC

        /// <summary>
        /// Read by other code to learn whether a hint is on screen. Writes go through the private
        /// setter so listeners can track the state.
        /// </summary>
        public bool IsSomeHintNowWorking
        {
            get { return _isSomeHintNowWorking; }
            private set
            {
                // Dispatching only on a real change means that setting the same value twice sends
                // one activity signal, not two.
                if (_isSomeHintNowWorking != value)
                {
                    _isSomeHintNowWorking = value;
                    jSignalOnHintActivityChanged.Dispatch(_isSomeHintNowWorking);
                }
            }
        }
        /// <summary>
        /// These three counts are set from outside. If any of them is above zero,
        /// NewBuildingsAreAvailable can be offered.
        /// </summary>
        public int CityBuildingsCount { get; set; }

        public int HeavyBuildingsCount { get; set; }

        public int FarmBuildingsCount { get; set; }

        /// <summary>
        /// Hint most recently picked by ShowHint. It is null until the first successful pick and is
        /// set back to null when a pick finds nothing, so the conditional listeners below do
        /// nothing while it is null.
        /// </summary>
        public IHint CurrentHint { get; private set; }

        #endregion



        #region INITIALIZATION

        [PostConstruct]
        public void PostConstruct()
        {
            // Going through the setter here dispatches an activity signal only if the backing
            // field was already true.
            IsSomeHintNowWorking = false;

            jOnQuestNotificationChanged.AddListener((i)=>
            {
                _questsCount = i;
            });

            // These three signals relaunch with no condition, so any player action, the end of app
            // init or the end of a tutorial restarts the five-second countdown.
            jSignalActionWasDo.AddListener(RelaunchTimer);
            jFinishApplicationInitSignal.AddListener(RelaunchTimer);
            jSignalOnFinishTutorial.AddListener(RelaunchTimer);

            // Each listener added here relaunches only when a hint has already been picked, and
            // most skip the relaunch when the event belongs to the hint being shown.
            AddRelaunchTimerListeners();


            
            jDebug.Log("HintSystem: hint system succesfully initialized", true);
        }

        /// <summary>
        /// Registers state-change listeners. Most of them leave the current hint running if the
        /// event is the kind that hint points at, and reset the countdown otherwise.
        /// </summary>
        private void AddRelaunchTimerListeners()
        {
            // A road change does not restart the cycle while the road-connection hint is active;
            // any other active hint is turned off and rescheduled.
            jSignalOnBuildingRoadConnectionChanged.AddListener((o) =>
            {
                if (CurrentHint != null)
                {
                    if (CurrentHint.HintType != HintType.ShouldConnectBuildingToMainRoad)
                        RelaunchTimer();
                }
            });

            // A produce-or-collect event leaves the CollectProductPlease hint alone and resets any
            // other hint.
            jOnProductProduceAndCollectSignal.AddListener((signal, objects) =>
            {
                if (CurrentHint != null)
                {
                    if (CurrentHint.HintType != HintType.CollectProductPlease)
                        RelaunchTimer();
                }
            });


            // This listener covers hints other than WeAreReadyToStartProduction. The listener
            // added further down on the same signal covers that type, so together they relaunch on
            // every factory slot start once CurrentHint is set.
            jSignalFactoryProduceSlotStarted.AddListener(o =>
            {
                if (CurrentHint != null)
                {
                    if (CurrentHint.HintType != HintType.WeAreReadyToStartProduction)
                        RelaunchTimer();
                }
            });


            // Same split as the factory listeners: this one and the later mine listener together
            // relaunch on any mine slot start while a hint exists.
            jSignalOnMineProduceSlotStarted.AddListener(o =>
            {
                if (CurrentHint != null)
                {
                    if (CurrentHint.HintType != HintType.WeAreReadyToStartProduction)
                        RelaunchTimer();
                }
            });


            // Complements the earlier factory-slot listener by relaunching when the production
            // hint itself is current.
            jSignalFactoryProduceSlotStarted.AddListener(o =>
            {
                if (CurrentHint != null)
                {
                    if (CurrentHint.HintType == HintType.WeAreReadyToStartProduction)
                        RelaunchTimer();
                }
            });



            // Complements the earlier mine-slot listener by relaunching when the production hint
            // itself is current.
            jSignalOnMineProduceSlotStarted.AddListener(o =>
            {
                if (CurrentHint != null)
                {
                    if (CurrentHint.HintType == HintType.WeAreReadyToStartProduction)
                        RelaunchTimer();
                }
            });

            // A build start resets every current hint except YouNeedElectricity.
            jSignalOnBuildStared.AddListener((o) =>
            {
                if (CurrentHint != null)
                {
                    if (CurrentHint.HintType != HintType.YouNeedElectricity)
                        RelaunchTimer();
                }
            });

            // An electricity change resets only the YouNeedElectricity hint and leaves other hints
            // running.
            jSignalOnBuildingElectricityChanged.AddListener((o, b) =>
            {
                if (CurrentHint != null)
                {
                    if (CurrentHint.HintType == HintType.YouNeedElectricity)
                        RelaunchTimer();
                }
            });

            // Completing a quest resets any hint except ClaimRewardForQuest.
            jSignalOnQuestComplete.AddListener((signal, objects) =>
            {
                if (CurrentHint != null)
                {
                    if (CurrentHint.HintType != HintType.ClaimRewardForQuest)
                        RelaunchTimer();
                }
            });

            // A claimed reward resets any hint except ClaimRewardForAchievement.
            jSignalOnRewardClaimed.AddListener((signal, objects) =>
            {
                if (CurrentHint != null)
                {
                    if (CurrentHint.HintType != HintType.ClaimRewardForAchievement)
                        RelaunchTimer();
                }
            });

            // Sending a sector order resets any hint except YouAreReadyToCompleteOrder.
            jSignalOnSectorsOrderSended.AddListener((signal, objects) =>
            {
                if (CurrentHint != null)
                {
                    if (CurrentHint.HintType != HintType.YouAreReadyToCompleteOrder)
                        RelaunchTimer();
                }
            });
            
            // Watching a cinema video resets any hint except LetsWatchVideos.
            jSignalOnCinenaVideoWatched.AddListener((signal, objects) =>
            {
                if (CurrentHint != null)
                {
                    if (CurrentHint.HintType != HintType.LetsWatchVideos)
                        RelaunchTimer();
                }
            });
        }

        #endregion initialization

        #region CORE

        /// <summary>
        /// Returns a hint from the lowest priority level that has at least one match, or null when
        /// no level has any.
        /// </summary>
        private IHint GetMostPriorityHint()
        {
            // The loop runs over every integer from 0 to the highest key. A level number with no
            // entries just gives an empty list and the loop moves on.
            int maxLevel = _hintsPriorities.Max(pair => pair.Key);
            for (int i = 0; i <= maxLevel; i++)
            {
                List<KeyValuePair<int, HintType>> priorityLevel = _hintsPriorities.FindAll(pair => pair.Key == i);
                List<IHint> hints = new List<IHint>();

                foreach (KeyValuePair<int, HintType> levelContent in priorityLevel)
                {
                    // Every type in the level is evaluated, so each call may build a new IHint
                    // from the binder even if it is later dropped by the random pick.
                    IHint hint = FindTroublesForHintType(levelContent.Value);
                    if (hint != null) hints.Add(hint);
                }

                if (hints.Count > 0)
                {
                    // Unity's integer Random.Range excludes the upper bound, so with 3 candidates
                    // the index is 0, 1 or 2.
                    return hints[UnityEngine.Random.Range(0, hints.Count)];
                }
            }
            return null;
        }


        /// <summary>
        /// Returns a filled-in hint for the given type when the game state calls for it, or null
        /// when the type is disabled, nothing applies, or its call counter is over the limit.
        /// Map-scanning cases stop at the first matching object, in the order the city maps and
        /// their objects are listed.
        /// </summary>
        public IHint FindTroublesForHintType(HintType hintType)
        {
            switch (hintType)
            {
                case HintType.ShouldConnectBuildingToMainRoad:
                    // This early-return on the settings flag opens every case, so a disabled type
                    // costs no scan.
                    if (!jBuildSettings.HintsSettings.ShouldConnectBuildingToMainRoad)
                        return null;

                    foreach (var cityMapKvp in jGameManager.CurrentUserCity.CityMaps)
                    {
                        foreach (var mapObject in cityMapKvp.MapObjects)
                        {
                            // Objects with no map ID or a non-positive one are skipped, because
                            // their ID is what the hint points at.
                            if (mapObject.MapID == null || mapObject.MapID.Value <= 0) continue;

                            if (mapObject.IsConstructed)
                            {
                                // Fires for a finished building that requires a road but is not
                                // connected to the general road.
                                if (mapObject.IsNeedRoad && !mapObject.IsConnectedToGeneralRoad)
                                {
                                    IHint hint = jInjectionBinder.GetInstance<IHint>();
                                    hint.HintType = HintType.ShouldConnectBuildingToMainRoad;
                                    hint.TroubleBuildingID = mapObject.MapID;
                                    hint.TroubleBuildingTypeID = mapObject.ObjectTypeID;
                                    hint.TargetSector = mapObject.SectorId;

                                    string GlobalHintCalls = $"Hint_{hint.HintType}_Calls";
                                    // Cap check shared by every case. The count read from
                                    // PlayerPrefs (0 if never stored) must be greater than
                                    // MaximumCallsCount to suppress the hint. With a maximum of 3,
                                    // counts 0 to 3 still allow it and 4 blocks it. Returning null
                                    // here also stops the search, so no other building is tried
                                    // for this type.
                                    if (PlayerPrefs.GetInt(GlobalHintCalls) > hint.BalanceData.MaximumCallsCount)
                                        return null;
                                    return hint;
                                }
                            }
                        }
                    }
                    return null;

                case HintType.CollectProductPlease:
                    if (!jBuildSettings.HintsSettings.CollectProductPlease)
                        return null;

                    foreach (var cityMapKvp in jGameManager.CurrentUserCity.CityMaps)
                    {
                        foreach (var mapObject in cityMapKvp.MapObjects)
                        {
                            if (mapObject.MapID == null || mapObject.MapID.Value <= 0) continue;

                            // Only production buildings have produce slots. Other object kinds
                            // fail the cast and are passed over.
                            IProductionBuilding businessBuildingMapObject = mapObject as IProductionBuilding;

                            if (businessBuildingMapObject != null)
                            {
                                // One finished slot is enough for the building to qualify for the
                                // collect hint.
                                if (businessBuildingMapObject.CurrentProduceSlots.Any(s => s.IsFinishedProduce))
                                {
                                    IHint hint = jInjectionBinder.GetInstance<IHint>();
                                    hint.HintType = HintType.CollectProductPlease;
                                    hint.TroubleBuildingID = mapObject.MapID;
                                    hint.TroubleBuildingTypeID = mapObject.ObjectTypeID;
                                    hint.TargetSector = mapObject.SectorId;

                                    string GlobalHintCalls = $"Hint_{hint.HintType}_Calls";
                                    if (PlayerPrefs.GetInt(GlobalHintCalls) > hint.BalanceData.MaximumCallsCount)
                                        return null;
                                    return hint;
                                }
                            }
                        }
                    }
                    return null;

                case HintType.WeAreReadyToStartProduction:
                    if (!jBuildSettings.HintsSettings.WeAreReadyToStartProduction)
                        return null;

                    foreach (var cityMapKvp in jGameManager.CurrentUserCity.CityMaps)
                    {
                        // Unlike the other map scans, this case skips whole maps whose business
                        // sector is locked.
                        if (jGameManager.IsSectorLocked(cityMapKvp.BusinessSectorId))
                            continue;
                        foreach (var mapObject in cityMapKvp.MapObjects)
                        {
                            if (mapObject.MapID == null || mapObject.MapID.Value <= 0) continue;

                            IProductionBuilding businessBuildingMapObject = mapObject as IProductionBuilding;

                            if (businessBuildingMapObject != null)
                            {
                                // Needs a building with nothing in production that also reports
                                // itself as functional.
                                if (businessBuildingMapObject.IsProductionEmpty && businessBuildingMapObject.IsFunctional())
                                {
                                    IHint hint = jInjectionBinder.GetInstance<IHint>();
                                    hint.HintType = HintType.WeAreReadyToStartProduction;
                                    hint.TroubleBuildingID = mapObject.MapID;
                                    hint.TroubleBuildingTypeID = mapObject.ObjectTypeID;
                                    hint.TargetSector = mapObject.SectorId;

                                    string GlobalHintCalls = $"Hint_{hint.HintType}_Calls";
                                    if (PlayerPrefs.GetInt(GlobalHintCalls) > hint.BalanceData.MaximumCallsCount)
                                        return null;
                                    return hint;
                                }
                            }
                        }
                    }
                    return null;

                case HintType.YouNeedElectricity:
                    if (!jBuildSettings.HintsSettings.YouNeedElectricity)
                        return null;

                    foreach (var cityMapKvp in jGameManager.CurrentUserCity.CityMaps)
                    {
                        foreach (var mapObject in cityMapKvp.MapObjects)
                        {
                            if (mapObject.MapID == null || mapObject.MapID.Value <= 0) continue;

                            // Only objects that implement the electricity interface are checked,
                            // and only once they are constructed.
                            IBuildingWithElectricity businessBuildingMapObject = mapObject as IBuildingWithElectricity;

                            if (businessBuildingMapObject != null)
                            {
                                if (mapObject.IsConstructed && !businessBuildingMapObject.IsEnabledEnergy)
                                {
                                    IHint hint = jInjectionBinder.GetInstance<IHint>();
                                    hint.HintType = HintType.YouNeedElectricity;
                                    hint.TargetSector = mapObject.SectorId;
                                    hint.TroubleBuildingTypeID = mapObject.ObjectTypeID;
                                    hint.TroubleBuildingID = mapObject.MapID;
                                    string GlobalHintCalls = $"Hint_{hint.HintType}_Calls";
                                    if (PlayerPrefs.GetInt(GlobalHintCalls) > hint.BalanceData.MaximumCallsCount)
                                        return null;
                                    return hint;
                                }
                            }
                        }
                    }
                    return null;

                case HintType.ClaimRewardForQuest:
                    if (!jBuildSettings.HintsSettings.ClaimRewardForQuest)
                        return null;

                    // A null quest list means no quest hint. The first quest in the Achived state
                    // is the one the hint targets.
                    if (jUserQuestData.UserQuestsData != null)
                    {
                        foreach (var quest in jUserQuestData.UserQuestsData)
                        {
                            if (quest.QuestState != UserQuestStates.Achived)
                            {
                                continue;
                            }
                                IHint hint = jInjectionBinder.GetInstance<IHint>();
                                hint.HintType = HintType.ClaimRewardForQuest;
                                hint.TargetQuestID = quest.QuestId;

                                string GlobalHintCalls = $"Hint_{hint.HintType}_Calls";
                                if (PlayerPrefs.GetInt(GlobalHintCalls) > hint.BalanceData.MaximumCallsCount)
                                    return null;
                                return hint;
                        }
                    }
                    return null;
                case HintType.ClaimRewardForAchievement:
                    if (!jBuildSettings.HintsSettings.ClaimRewardForAchievement)
                        return null;

                    // The first earned achievement decides the result, and the hint points at the
                    // museum building where the reward is claimed.
                    if (jUserAchievementsData.UserAchievements != null)
                    {
                        foreach (var achievement in jUserAchievementsData.UserAchievements)
                        {
                            if (achievement.IsEarned)
                            {
                                IMapBuilding museum = (jGameManager.CurrentUserCity.GetMapObjectInCityByType(MapObjectintTypes.Museum) as IMapBuilding);
                                // With no museum, or a locked one, the method returns null at once
                                // and does not look at further achievements.
                                if (museum == null || museum.IsLocked)
                                    return null;

                                IHint hint = jInjectionBinder.GetInstance<IHint>();
                                hint.HintType = HintType.ClaimRewardForAchievement;
                                hint.TargetAchievementID = achievement.BalanceID;
                                hint.TroubleBuildingID = museum.MapID;
                                hint.TroubleBuildingTypeID = museum.ObjectTypeID;
                                hint.TargetSector = museum.SectorId;

                                string GlobalHintCalls = $"Hint_{hint.HintType}_Calls";
                                if (PlayerPrefs.GetInt(GlobalHintCalls) > hint.BalanceData.MaximumCallsCount)
                                    return null;
                                return hint;
                            }
                        }
                    }
                    return null;

                case HintType.YouAreReadyToCompleteOrder:
                    if (!jBuildSettings.HintsSettings.YouAreReadyToCompleteOrder)
                        return null;

                    if (jOrderDesks.OrderDesksDictionary != null)
                    {
                        foreach (var orderDeskKeyVal in jOrderDesks.OrderDesksDictionary)
                        {
                            // Desks are skipped in locked sectors, when they have no slot
                            // dictionary, or when their building is locked. IsOrderDeskLocked
                            // throws if the sector has no desk building, and that exception leaves
                            // this method and GetMostPriorityHint.
                            if (jSectorStatusUtil.IsSectorLocked(orderDeskKeyVal.Key) || orderDeskKeyVal.Value.OrderSlotsDictionary == null || IsOrderDeskLocked(orderDeskKeyVal.Key))
                                continue;

                            foreach (var orderSlotKeyVal in orderDeskKeyVal.Value.OrderSlotsDictionary)
                            {
                                // The first slot whose resources are enough to complete the order
                                // is the one the hint targets.
                                if (orderSlotKeyVal.Value.IsResourcesEnoughForComplete)
                                {

                                    // Sector ID 1 is matched against the CityOrderDesk object
                                    // type, and every other sector against OrderDesk, so the
                                    // lookup finds the right building for the hint.
                                    MapObjectintTypes orderdeskClassicID = orderSlotKeyVal.Value.ParentOrderDeskBusinessSectorID.Value == 1
                                            ? MapObjectintTypes.CityOrderDesk
                                            : MapObjectintTypes.OrderDesk;

                                    // The desk building is looked up by type in the slot's own
                                    // sector, and its ID and type go into the hint.
                                    IMapObject mapObject = jGameManager.CurrentUserCity
                                        .GetBusinessSectorById(orderSlotKeyVal.Value.ParentOrderDeskBusinessSectorID)
                                        .FindMapObject(orderdeskClassicID);
                                    IHint hint = jInjectionBinder.GetInstance<IHint>();
                                    hint.HintType = HintType.YouAreReadyToCompleteOrder;
                                    hint.OrderID = orderSlotKeyVal.Value.OrderID;
                                    hint.TroubleBuildingID = mapObject.MapID;
                                    hint.TroubleBuildingTypeID = mapObject.ObjectTypeID;
                                    hint.TargetSector = orderSlotKeyVal.Value.ParentOrderDeskBusinessSectorID;

                                    string GlobalHintCalls = $"Hint_{hint.HintType}_Calls";
                                    if (PlayerPrefs.GetInt(GlobalHintCalls) > hint.BalanceData.MaximumCallsCount)
                                        return null;
                                    return hint;
                                }
                            }
                        }
                    }
                    return null;

                case HintType.NewBuildingsAreAvailable:
                    if (!jBuildSettings.HintsSettings.NewBuildingsAreAvailable)
                        return null;

                    // The counts are pushed in through the public properties; any one above zero
                    // is enough.
                    if (CityBuildingsCount > 0 || FarmBuildingsCount > 0 || HeavyBuildingsCount > 0)
                    {
                        IHint hint = jInjectionBinder.GetInstance<IHint>();
                        hint.HintType = HintType.NewBuildingsAreAvailable;

                        string GlobalHintCalls = $"Hint_{hint.HintType}_Calls";
                        if (PlayerPrefs.GetInt(GlobalHintCalls) > hint.BalanceData.MaximumCallsCount)
                            return null;
                        return hint;
                    }
                    return null;

                case HintType.NewQuestAvailable:
                    if (!jBuildSettings.HintsSettings.NewQuestAvailable)
                        return null;

                    // _questsCount comes from the quest notification listener set up in
                    // PostConstruct.
                    if (_questsCount > 0)
                    {
                        IHint hint = jInjectionBinder.GetInstance<IHint>();
                        hint.HintType = HintType.NewQuestAvailable;

                        string GlobalHintCalls = $"Hint_{hint.HintType}_Calls";
                        if (PlayerPrefs.GetInt(GlobalHintCalls) > hint.BalanceData.MaximumCallsCount)
                            return null;
                        return hint;
                    }
                    return null;


                case HintType.IncreaseWarehouse:
                    {
                        if (!jBuildSettings.HintsSettings.IncreaseWarehouse)
                            return null;

                        IWarehouseMapObject warehouse =
                            (jGameManager.CurrentUserCity.GetMapObjectInCityByType(MapObjectintTypes.Warehouse) as IWarehouseMapObject);

                        if (warehouse != null)
                        {
                            // The float cast avoids integer division, which would give 0 for any
                            // fill below full. Worked case: 80 of 100 gives 0.8 and qualifies,
                            // while 79 gives 0.79 and does not.
                            var warehouseFill = (float)warehouse.CurrentCapathity / warehouse.MaxCapathity;

                            if (warehouseFill >= 0.8f)
                            {
                                IHint hint = jInjectionBinder.GetInstance<IHint>();
                                hint.HintType = HintType.IncreaseWarehouse;

                                string GlobalHintCalls = $"Hint_{hint.HintType}_Calls";
                                if (PlayerPrefs.GetInt(GlobalHintCalls) > hint.BalanceData.MaximumCallsCount)
                                    return null;
                                return hint;
                            }
                        }
                        return null;
                    }

                case HintType.LetsWatchVideos:
                    if (!jBuildSettings.HintsSettings.LetsWatchVideos)
                        return null;

                    // The cinema hint needs a video ad to be ready and a cinema in the city. Its
                    // target sector is always fixed at ID 1.
                    if (jAdsWrapper.IsVideoAdAvailable)
                    {
                        var building = jGameManager.CurrentUserCity.GetMapObjectInCityByType(MapObjectintTypes.Cinema);
                        if (building == null)
                            return null;
                        IHint hint = jInjectionBinder.GetInstance<IHint>();
                        hint.TroubleBuildingID = building.MapID;
                        hint.TroubleBuildingTypeID = building.ObjectTypeID;
                        hint.HintType = HintType.LetsWatchVideos;
                        hint.TargetSector = new Id<IBusinessSector>(1);


                        string globalHintCalls = $"Hint_{hint.HintType}_Calls";
                        if (PlayerPrefs.GetInt(globalHintCalls) > hint.BalanceData.MaximumCallsCount)
                            return null;
                        return hint;
                    }
                    return null;

                // Any HintType without a case here throws, and the exception leaves
                // GetMostPriorityHint if the table lists such a type.
                default:
                    throw new ArgumentOutOfRangeException("hintType", hintType, null);
            }
        }

        /// <summary>
        /// Returns the lock state of the first map object in the sector that is either kind of
        /// order desk building, checking the regular desk interface before the city desk interface
        /// on each object.
        /// </summary>
        private bool IsOrderDeskLocked(Id<IBusinessSector> orderDeskSectorId)
        {
            var sector = jGameManager.CurrentUserCity.GetBusinessSectorById(orderDeskSectorId);
            foreach (var mapObject in sector.MapObjects)
            {
                IOrderDeskMapBuilding orderDeskMapBuilding = mapObject as IOrderDeskMapBuilding;
                ICityOrderDeskMapBuilding cityOrderDeskMapBuilding = mapObject as ICityOrderDeskMapBuilding;
                if (orderDeskMapBuilding != null) return orderDeskMapBuilding.IsLocked;
                if (cityOrderDeskMapBuilding != null) return cityOrderDeskMapBuilding.IsLocked;
            }
            // Reached only when the sector has no order desk building at all.
            throw new Exception("No orderDesk was found!");
        }

        #endregion

        #region HELPERS

        /// <summary>
        /// Resets the hint cycle: hides the active hint, cancels the pending timer and, unless a
        /// soft tutorial is running, starts a new timeout to ShowHint.
        /// </summary>
        private void RelaunchTimer()
        {
            // Before the hard tutorial is complete, or in friend mode, this returns before
            // touching the active hint or the pending timer.
            if (!jHardTutorial.IsTutorialCompleted || jGameManager.IsFriendMode)
                return;

            // The hint is marked inactive before the turn-off signal is sent, so listeners to the
            // activity signal see false first.
            if (IsSomeHintNowWorking)
            {
                IsSomeHintNowWorking = false;
                jSignalTurnOffHint.Dispatch(CurrentHint);
            }

            if (_showHintTimer != null)
            {
                // Cancelling first means only one countdown is ever pending, so repeated signals
                // push the next hint further out instead of stacking.
                _showHintTimer.CancelTimeout();
            }

            // During a soft tutorial no new timer is set, so hints stay off until a later relaunch
            // arrives after the tutorial ends.
            if (jSoftTutorial.IsSomeTutorialNowWorking)
            {
                return;
            }
            _showHintTimer = jTimerManager.SetTimeout(_timeToShowHint, ShowHint, false);
        }

        /// <summary>
        /// Timer callback: picks a hint, marks the system active and dispatches the launch signal
        /// with a completion callback.
        /// </summary>
        private void ShowHint()
        {
            if (!jHardTutorial.IsTutorialCompleted || jGameManager.IsFriendMode)
                return;

            // Cancels the timeout that just fired, so the stored timer is not left pending.
            _showHintTimer.CancelTimeout();

            CurrentHint = GetMostPriorityHint();
            if (CurrentHint == null)
            {
                // If nothing applies, a new five-second timeout is scheduled, so the system keeps
                // checking the game state until some hint qualifies.
                RelaunchTimer();
                return;
            }

            IsSomeHintNowWorking = true;

            // The launcher reports back through this callback. Only a hint that was not cancelled
            // raises its PlayerPrefs counter, and the next cycle starts either way.
            jSignalLaunchHint.Dispatch(CurrentHint, (isCancelHint) =>
            {
                if (!isCancelHint)
                {
                    // Same key format as the cap checks in FindTroublesForHintType, so this
                    // increment is what moves a hint type toward its MaximumCallsCount.
                    string GlobalHintCalls = $"Hint_{CurrentHint.HintType}_Calls";
                    int countCalled = PlayerPrefs.GetInt(GlobalHintCalls);
                    PlayerPrefs.SetInt(GlobalHintCalls, countCalled + 1);
                    // Saving straight away keeps the counter even if the app closes before Unity
                    // would write PlayerPrefs on its own.
                    PlayerPrefs.Save();
                }

                RelaunchTimer();
            });
        }
        #endregion helpers

        /// <summary>
        /// Handle to the pending ShowHint timeout. It is set only in RelaunchTimer and is null
        /// until the first relaunch.
        /// </summary>
        private ITimer _showHintTimer;
        /// <summary>
        /// Backing field for IsSomeHintNowWorking. Write through the property so that changes send
        /// the activity signal.
        /// </summary>
        private bool _isSomeHintNowWorking;
    }
}
