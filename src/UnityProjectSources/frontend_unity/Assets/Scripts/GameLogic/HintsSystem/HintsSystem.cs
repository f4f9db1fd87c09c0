/*
 * Keeps a list of gameplay hints and shows one at a time after a per-hint delay, picking among
 * those with the smallest Priority value. Game signals, plus a one-off scan of city, quest,
 * achievement and order state when the preloader cloud starts hiding, feed the Dispatch methods;
 * each builds a fresh IHint and passes it to AddHint or RemoveHint depending on the current
 * condition. RelaunchTimer picks the next hint and (re)starts one shared timer whose expiry calls
 * ShowHint, which broadcasts the hint with a callback that removes it again. Add, remove, relaunch
 * and show all do nothing until the tutorial is completed, while a soft tutorial runs, or in
 * friend mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.GameLogic.HintsSystem;
using Assets.Scripts.Engine.ExternalServices.Model.api;
using Assets.Scripts.GameLogic.SoftTutorial;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using Assets.Scripts.GameLogic.TutorialSystem.commands;
using LanraRa.Services.InputService;
using AllaVex.GameLogic.ActionPoints;
using AllaVex.GameLogic.Analytics;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.StrangeIoC;
using strange.extensions.injector.api;
using UnityEngine;
using Achievements = AllaVex.GameLogic.Achievements;
using CityMap = AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using Orders = AllaVex.GameLogic.Orders;

namespace Assets.Scripts.GameLogic.HintsSystem
{
    /// <summary>
    /// Owns the hint queue and the single display slot. Hints are matched with IHint.IsSame rather
    /// than by reference, because every Dispatch method creates a new instance for each check.
    /// </summary>
    public class HintsSystem : IHintsSystem
    {
        /// <summary>
        /// Backing field for IsSomeHintNowWorking. It is true from ShowHint until the shown hint is
        /// removed or RelaunchTimer turns it off.
        /// </summary>
        private bool _isSomeHintNowWorking;

        public bool IsSomeHintNowWorking
        {
            get => _isSomeHintNowWorking;

            // Dispatches SignalOnHintActivityChanged only on a real change. Setting false while
            // already false, as PostConstruct does on the default field, raises no signal.
            private set
            {
                if (_isSomeHintNowWorking != value)
                {
                    _isSomeHintNowWorking = value;
                    jSignalOnHintActivityChanged.Dispatch(_isSomeHintNowWorking);
                }
            }
        }

        /// <summary>
        /// Set by ShowHint to the type of the hint just shown. It is not cleared when that hint is
        /// removed.
        /// </summary>
        public HintType CurrentHintType { get; private set; }
        
        /// <summary>
        /// Pending hints, with at most one entry per IsSame match. The list is replaced, not sorted
        /// in place, by SortHintsByPriority.
        /// </summary>
        private List<IHint> _hintsList;
        /// <summary>
        /// Created lazily by the first RelaunchTimer and then reused through StartTimeout and
        /// CancelTimeout, so it stays non-null from that point on.
        /// </summary>
        private ITimer _showHintTimer;

        /// <summary>
        /// Cleared by AddHint, so the list is re-sorted only after a hint was added. Removing an
        /// entry keeps the remaining order valid.
        /// </summary>
        private bool _hintsSorted;
        /// <summary>
        /// Latest shop notification count seen before InitSignals runs. It is replayed to the hint
        /// handler so no change is lost while hints are not yet wired.
        /// </summary>
        private int _shopNotificationCount;
        private int _questNotificationCount;

        /// <summary>
        /// Hint chosen by RelaunchTimer. It is the one shown when the timer fires, or the one
        /// currently on screen while IsSomeHintNowWorking is true.
        /// </summary>
        private IHint _hintToLaunch;
        
        #region Injects

        [Inject] public CityMap.SignalOnMovedMapObjectOnServer jSignalOnMovedMapObject { get; set; }
        [Inject] public SignalOnBuildingRoadConnectionChanged jSignalOnBuildingRoadConnectionChanged { get; set; }
        [Inject] public SignalOnMapObjectBuildFinished jSignalOnMapObjectBuildFinished { get; set; }
        [Inject] public SignalTurnOffHint jSignalTurnOffHint { get; set; }
        [Inject] public SignalPreloaderCloudHideStarted jSignalPreloaderCloudHideStarted { get; set; }
        [Inject] public SignalOnMapObjectBuildFinished SignalOnMapObjectBuildFinished { get; set; }
        [Inject] public SignalOnHintActivityChanged jSignalOnHintActivityChanged { get; set; }
        [Inject] public OnProductProduceAndCollectSignal jOnProductProduceAndCollectSignal { get; set; }
        [Inject] public SignalHintActionWasDo jSignalHintActionWasDo { get; set; }
        [Inject] public SignalOnCapacityChanged jSignalOnCapacityChanged { get; set; }
        [Inject] public SignalLaunchHint jSignalLaunchHint { get; set; }
        [Inject] public SignalOnNotEnoughPower jSignalOnNotEnoughPower { get; set; }
        [Inject] public SignalOnQuestAchive jSignalOnQuestAchive { get; set; }
        [Inject] public SignalOnQuestComplete jSignalOnQuestComplete { get; set; }
        [Inject] public ProductReadySignal jProductReadySignal { get; set; }
        [Inject] public SignalOnUserAchievementUnlocked jSignalOnUserAchievementUnlocked { get; set; }
        [Inject] public Orders.SignalOrderReadyStateUpdated jSignalOrderReadyStateUpdated { get; set; }
        [Inject] public Orders.SignalOnOrderCompleted jSignalOnOrderCompleted { get; set; }
        [Inject] public Orders.SignalOnOrderRejected jSignalOnOrderRejected { get; set; }
        [Inject] public SignalOnAwardTaken jSignalOnAwardTaken { get; set; }
        [Inject] public OnShopNotificationChanged jOnShopNotificationChanged { get; set; }
        [Inject] public OnQuestNotificationChanged jOnQuestNotificationChanged { get; set; }
        [Inject] public SignalOnCityMapLoaded jSignalOnCityMapLoaded { get; set; }

        [Inject] public ITimerManager jTimerManager { get; set; }
        [Inject] public IDebug jDebug { get; set; }
        [Inject] public IInjectionBinder jInjectionBinder { get; set; }
        [Inject] public IGameManager jGameManager { get; set; }
        [Inject] public ISoftTutorial jSoftTutorial { get; set; }
        [Inject] public ITutorial jTutorial { get; set; }
        [Inject] public IUserQuestData jUserQuestData { get; set; }
        [Inject] public Achievements.IUserAchievementsData jUserAchievementsData { get; set; }
        [Inject] public IOrderDesks jOrderDesks { get; set; }
        [Inject] public IAdsWrapper jAdsWrapper { get; set; }
        
        #endregion

        /// <summary>
        /// Runs once after injection. Only the timer-reset and notification-caching listeners are
        /// attached here. The hint-producing listeners wait for InitStartingHints, which AddOnce
        /// fires on the first preloader cloud hide.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            IsSomeHintNowWorking = false;
            _hintsList = new List<IHint>();
            
            // Any SignalHintActionWasDo hides the shown hint and restarts the countdown, possibly
            // with a different hint.
            jSignalHintActionWasDo.AddListener(RelaunchTimer);

            jOnShopNotificationChanged.AddListener(SaveShopNotificationCount);
            jOnQuestNotificationChanged.AddListener(SaveQuestNotificationCount);
            jSignalPreloaderCloudHideStarted.AddOnce(InitStartingHints);
            
            jDebug.Log($"HintSystem: hint system succesfully initialized");
        }

        /// <summary>
        /// Caches the value only. It is replaced by DispatchNewBuildingsAreAvailableHint once
        /// InitSignals runs.
        /// </summary>
        private void SaveShopNotificationCount(int newValue)
        {
            _shopNotificationCount = newValue;
        }
        
        private void SaveQuestNotificationCount(int newValue)
        {
            _questNotificationCount = newValue;
        }

        /// <summary>
        /// Subscribes the Dispatch methods to game signals. It is called from InitStartingHints,
        /// and a second call would attach every listener again.
        /// </summary>
        public void InitSignals()
        {
            jSignalOnBuildingRoadConnectionChanged.AddListener(mapObject => { DispatchShouldConnectBuildingToMainRoadHint(mapObject); });
            // Only production buildings get the collect hint. The object is looked up by ID in the
            // current city.
            jProductReadySignal.AddListener((productInBracket, mapObjectID) =>
            {
                var currentMapObject = jGameManager.CurrentUserCity.GetMapObjectInCityByID(mapObjectID);
                if (currentMapObject is IProductionBuilding production)
                {
                    DispatchCollectProductPleaseHint(currentMapObject);
                }
            });
            // The start-production hint is considered only when the building is functional.
            jOnProductProduceAndCollectSignal.AddListener((mapObject, productID, count) =>
            {
                if (mapObject is IProductionBuilding production && production.IsFunctional())
                {
                    DispatchWeAreReadyToStartProductionHint(mapObject);
                }
            });
            jSignalOnNotEnoughPower.AddListener(DispatchYouNeedElectricityHint);
            // A finished power plant re-runs the electricity scan, so the hint can be removed once
            // every building has energy.
            jSignalOnMapObjectBuildFinished.AddListener(obj =>
            {
                if (obj is IPowerPlantMapObject)
                {
                    DispatchYouNeedElectricityHint();
                }
            });
            jSignalOnQuestAchive.AddListener(DispatchClaimRewardForQuestHint);
            // Completing a quest sends it through the same quest handler. Its Completed state then
            // removes the claim hint.
            jSignalOnQuestComplete.AddListener((quest, uiTransform) =>
            {
                DispatchClaimRewardForQuestHint(quest);
            });
            jSignalOnUserAchievementUnlocked.AddListener(DispatchClaimRewardForAchievementHint);
            jSignalOnAwardTaken.AddListener((achievement, arg2) =>
            {
                DispatchClaimRewardForAchievementHint(achievement);
            });

            jSignalOrderReadyStateUpdated.AddListener(DispatchYouAreReadyToCompleteOrderHint);
            jSignalOnOrderCompleted.AddListener(CancelOrderHint);
            jSignalOnOrderRejected.AddListener(CancelOrderHint);

            // Swaps the caching listener for the real handler, then replays the cached count.
            // Example: a count of 2 received during loading reaches
            // DispatchNewBuildingsAreAvailableHint here and adds the hint.
            jOnShopNotificationChanged.RemoveListener(SaveShopNotificationCount);
            jOnShopNotificationChanged.AddListener(DispatchNewBuildingsAreAvailableHint);
            jOnShopNotificationChanged.Dispatch(_shopNotificationCount);

            jOnQuestNotificationChanged.RemoveListener(SaveQuestNotificationCount);
            jOnQuestNotificationChanged.AddListener(DispatchNewQuestAvailableHint);
            jOnQuestNotificationChanged.Dispatch(_questNotificationCount);

            jSignalOnCapacityChanged.AddListener(DispatchIncreaseWarehouseHint);
            
            jSignalOnCityMapLoaded.AddListener(DispatchLetsWatchVideosHint);
        }

        /// <summary>
        /// Wires the signals first, then walks the current state once so that conditions already
        /// true at load get hints without waiting for a signal.
        /// </summary>
        private void InitStartingHints()
        {
            InitSignals();

            for (int i = 0; i < jGameManager.CurrentUserCity.CityMaps.Count; i++)
            {
                var map = jGameManager.CurrentUserCity.CityMaps[i];
            
                for (int j = 0; j < map.MapObjects.Count; j++)
                {
                    var mapObject = map.MapObjects[j];
                    // Objects without a positive map ID are skipped. The Dispatch methods apply
                    // the same rule.
                    if (mapObject.MapID == null || mapObject.MapID.Value <= 0)
                    {
                        continue;
                    }
                    
                    IProductionBuilding productionBuilding = mapObject as IProductionBuilding;
                    IBuildingWithElectricity buildingWithElectricity = mapObject as IBuildingWithElectricity;
                    IWarehouseMapObject warehouse = mapObject as IWarehouseMapObject;
                
                    if (mapObject.IsNeedRoad && !mapObject.IsConnectedToGeneralRoad)
                    {
                        DispatchShouldConnectBuildingToMainRoadHint(mapObject);
                    }
                
                    if (productionBuilding != null)
                    {
                        // Any finished slot is enough for the collect hint. Duplicates for the
                        // same building are merged by AddHint.
                        if (productionBuilding.CurrentProduceSlots.Any(s => s.IsFinishedProduce))
                        {
                            DispatchCollectProductPleaseHint(mapObject);
                        }
                    }

                    if (productionBuilding != null && productionBuilding.IsProductionEmpty && productionBuilding.IsFunctional())
                    {
                        DispatchWeAreReadyToStartProductionHint(mapObject);
                    }

                    // Can run once per unpowered building. Each call rescans the whole city and
                    // adds the same single hint, so repeats only reach the duplicate branch of
                    // AddHint.
                    if (buildingWithElectricity != null && !buildingWithElectricity.IsEnabledEnergy)
                    {
                        DispatchYouNeedElectricityHint();
                    }

                    if (warehouse != null)
                    {
                        // The float cast avoids integer division. For example, 80 of 100 gives
                        // 0.8, which adds the hint, while integer division would give 0. A
                        // MaxCapathity of 0 gives NaN or infinity instead of throwing.
                        float value = (float)warehouse.CurrentCapathity / warehouse.MaxCapathity;
                        DispatchIncreaseWarehouseHint(value);
                    }
                }
            }
                
            if (jUserQuestData.UserQuestsData != null)
            {
                for (int i = 0; i < jUserQuestData.UserQuestsData.Count; i++)
                {
                    IQuest quest = jUserQuestData.UserQuestsData[i];
                    // Only quests in the Achived state, whose reward is waiting, get a claim hint
                    // at start.
                    if (quest.QuestState == UserQuestStates.Achived)
                    {
                        DispatchClaimRewardForQuestHint(quest);
                    }
                }
            }

            if (jUserAchievementsData.UserAchievements != null)
            {
                for (int i = 0; i < jUserAchievementsData.UserAchievements.Count; i++)
                {
                    Achievements.IUserAchievement userAchievement = jUserAchievementsData.UserAchievements[i];
                    if (userAchievement.IsEarned)
                    {
                        DispatchClaimRewardForAchievementHint(userAchievement);
                    }
                }
            }

            if (jOrderDesks.OrderDesksDictionary != null)
            {
                foreach (var orderDesk in jOrderDesks.OrderDesksDictionary)
                {
                    if (orderDesk.Value.OrderSlotsDictionary == null)
                        continue;

                    foreach (var orderSlot in orderDesk.Value.OrderSlotsDictionary)
                    {
                        // Adds a hint for each slot whose order can already be completed with
                        // current resources.
                        if (orderSlot.Value.IsResourcesEnoughForComplete)
                        {
                            DispatchYouAreReadyToCompleteOrderHint(orderSlot.Value);
                        }
                    }
                }
            }
            
            // The parameters are unused by the handler, so nulls are passed for this start-up
            // check.
            DispatchLetsWatchVideosHint(null, null, null);
            jDebug.Log($"HintSystem: starting hints initialized. Count hints on start: {_hintsList.Count}");
        }

        /// <summary>
        /// Skips a hint that IsSame matches an existing entry, but still restarts an idle timer.
        /// Otherwise it appends the hint and marks the list unsorted. If no countdown is running
        /// and nothing is shown, it schedules a hint and returns.
        /// </summary>
        public void AddHint(IHint hintToAdd)
        {
            if (!jTutorial.IsTutorialCompleted || jSoftTutorial.IsSomeTutorialNowWorking || jGameManager.IsFriendMode)
            {
                return;
            }

            if (_hintsList.Any(hintFromList => hintFromList.IsSame(hintToAdd)))
            {
                // A duplicate still wakes an idle system, for example after a cancelled hint left
                // the timer stopped.
                if (_showHintTimer == null || !_showHintTimer.IsEnabled)
                {
                    RelaunchTimer();
                }
                return;
            }
            
            _hintsList.Add(hintToAdd);
            _hintsSorted = false;

            jDebug.Log($"HintSystem: hint {hintToAdd.HintType} has been added. Hints count = {_hintsList.Count} now");

            // When the timer is idle but a hint is on screen, no new countdown starts. The new
            // hint waits until the shown one is removed.
            if (_showHintTimer == null || !_showHintTimer.IsEnabled)
            {
                if (!IsSomeHintNowWorking)
                {
                    RelaunchTimer();
                    jDebug.Log($"HintSystem: not enabled timer now launched");
                    return;
                }
            }

            // If a hint is already pending, a new hint with a larger Priority value replaces it.
            // When a hint is on screen, ShowHint runs at once for the replacement.
            if (_hintToLaunch != null && _hintToLaunch.Priority < hintToAdd.Priority)
            {
                _hintToLaunch = hintToAdd;
                if (IsSomeHintNowWorking)
                {
                    ShowHint();
                }
            }
        }
        
        /// <summary>
        /// Finds the stored entry that IsSame matches and removes it, then tells the UI to turn it
        /// off. A match that was on screen counts as shown unless isCancelHint is set. Afterwards
        /// it schedules the next hint or stops the timer when the list is empty.
        /// </summary>
        public void RemoveHint(IHint hintToRemove, bool isCancelHint = false)
        {
            if (!jTutorial.IsTutorialCompleted || jSoftTutorial.IsSomeTutorialNowWorking || jGameManager.IsFriendMode)
            {
                return;
            }
            
            IHint targetHint = _hintsList.Find(hintFromList => hintFromList.IsSame(hintToRemove));
            if (targetHint == null)
            {
                return;
            }
            
            _hintsList.Remove(targetHint);
            jSignalTurnOffHint.Dispatch(targetHint);
            
            jDebug.Log($"HintSystem: hint {hintToRemove.HintType} has been removed. Hints count = {_hintsList.Count} now");

            // The counter grows only when the on-screen hint ends without cancel. Its key,
            // "Hint_<type>_Calls", is read by every Dispatch method to stop adding that type.
            if (!isCancelHint && IsSomeHintNowWorking && hintToRemove.IsSame(_hintToLaunch))
            {
                string hintKey = string.Format("Hint_{0}_Calls", _hintToLaunch.HintType);
                int current = PlayerPrefs.GetInt(hintKey);
                PlayerPrefs.SetInt(hintKey, current + 1);
                PlayerPrefs.Save();
                jDebug.Log(string.Format("<color=#99FFFF>HintSystem:</color> data with key {0} and value {1} has been writed to PlayerPrefs", hintKey, PlayerPrefs.GetInt(hintKey)));
            }

            // Frees the display slot whether or not the hint was cancelled. Only the counter and
            // the relaunch depend on isCancelHint.
            if (IsSomeHintNowWorking && hintToRemove.IsSame(_hintToLaunch))
            {
                IsSomeHintNowWorking = false;
            }

            if (_hintsList.Count == 0)
            {
                jDebug.Log($"HintSystem: hints count = 0, timer has been canceled");

                if (_showHintTimer != null)
                {
                    _showHintTimer.CancelTimeout();   
                }
            }
            else
            {
                // After a cancel, no new countdown starts. The next hint waits for AddHint or
                // SignalHintActionWasDo to call RelaunchTimer.
                if (!isCancelHint)
                {
                    RelaunchTimer();
                }
            }
        }

        /// <summary>
        /// Hides any shown hint and cancels a running countdown. It then picks the next hint and
        /// starts the shared timer with that hint's BalanceData.Time. With an empty list it leaves
        /// the timer stopped.
        /// </summary>
        private void RelaunchTimer()
        {
            if (!jTutorial.IsTutorialCompleted || jSoftTutorial.IsSomeTutorialNowWorking || jGameManager.IsFriendMode)
            {
                return;
            }
            
            if (IsSomeHintNowWorking)
            {
                jSignalTurnOffHint.Dispatch(_hintToLaunch);
            }
            
            IsSomeHintNowWorking = false;
            if (_showHintTimer != null && _showHintTimer.IsEnabled)
            {
                _showHintTimer.CancelTimeout();   
            }
            
            // The choice is random among ties, so calling RelaunchTimer again may pick a different
            // hint of equal priority.
            _hintToLaunch = GetNextHint();

            if (_hintToLaunch == null)
            {
                jDebug.Log($"HintSystem: hints count = 0, timer has been canceled");
                if (_showHintTimer != null)
                {
                    _showHintTimer.CancelTimeout();
                }
                return;
            }
            
            jDebug.Log($"HintSystem: next hint choosen: {_hintToLaunch.HintType}. Shoot after {_hintToLaunch.BalanceData.Time}" +
                       $"seconds. Count hints = {_hintsList.Count}");

            // The timer is created on first use only. Later calls restart the same object, so
            // there is never more than one pending ShowHint.
            if (_showHintTimer == null)
            {
                _showHintTimer = jTimerManager.SetTimeout(_hintToLaunch.BalanceData.Time, ShowHint, false);    
            }
            else
            {
                _showHintTimer.StartTimeout(_hintToLaunch.BalanceData.Time, ShowHint, false);
            }
        }

        /// <summary>
        /// Returns null for an empty list. Otherwise it picks uniformly among the hints that share
        /// the Priority of the first entry after the ascending sort. Example: priorities 3, 1, 1
        /// sort to 1, 1, 3, so each of the two 1s has a one-in-two chance.
        /// </summary>
        private IHint GetNextHint()
        {
            if (_hintsList.Count <= 0)
            {
                return null;
            }
            
            SortHintsByPriority();
            int maxHintPriority = _hintsList[0].Priority;
            var hintsWithSamePriority = _hintsList.Where(item => item.Priority == (maxHintPriority)).ToList();
            // Random.Range with int arguments excludes the upper bound, so the index stays within
            // the list.
            var randomHint = hintsWithSamePriority[UnityEngine.Random.Range(0, hintsWithSamePriority.Count)];
            
            return randomHint;
        }
        
        /// <summary>
        /// Called by the timer, or directly by AddHint for a replacement. It assumes RelaunchTimer
        /// already created the timer and set _hintToLaunch.
        /// </summary>
        private void ShowHint()
        {
            if (!jTutorial.IsTutorialCompleted || jSoftTutorial.IsSomeTutorialNowWorking || jGameManager.IsFriendMode)
            {
                return;
            }
            
            jDebug.Log($"HintSystem: show hint {_hintToLaunch.HintType}. There is {_hintsList.Count} hints in list");

            _showHintTimer.CancelTimeout();
            CurrentHintType = _hintToLaunch.HintType;
            IsSomeHintNowWorking = true;

            // The callback captures this local, so it removes the hint that was shown even if
            // _hintToLaunch changes before the UI reports back.
            var launchedHint = _hintToLaunch;
            jSignalLaunchHint.Dispatch(launchedHint, isCancelHint =>
            {
                RemoveHint(launchedHint, isCancelHint);
            });
        }

        private void SortHintsByPriority()
        {
            if (_hintsSorted)
            {
                return;
            }
            
            jDebug.Log($"HintSystem: hints has been sorted");

            // OrderBy is a stable ascending sort, so index 0 holds the smallest Priority value and
            // ties keep their order of addition.
            _hintsList = _hintsList.OrderBy(hint => hint.Priority).ToList();
            _hintsSorted = true;
        }

        /// <summary>
        /// Adds the road hint for a placed, built object that needs a road but is not connected,
        /// and removes it once it is connected. Objects without a positive map ID, unbuilt objects
        /// and objects that need no road are ignored.
        /// </summary>
        private void DispatchShouldConnectBuildingToMainRoadHint(IMapObject mapObject)
        {
            if (mapObject.MapID == null)
            {
                return;
            }
            
            if (mapObject.MapID.Value <= 0)
            {
                return;
            }
            
            if (!mapObject.IsConstructed)
            {
                return;
            }
            
            if (!mapObject.IsNeedRoad)
            {
                return;
            }
            
            IHint hint = jInjectionBinder.GetInstance<IHint>();

            hint.HintType = HintType.ShouldConnectBuildingToMainRoad;
            hint.TroubleBuildingID = mapObject.MapID;
            hint.TroubleBuildingTypeID = mapObject.ObjectTypeID;
            hint.TargetSector = mapObject.BusinessSectorID;
            hint.Priority = 1;
            // The PlayerPrefs key is built from HintType, so this check must follow that
            // assignment. Example: with MaximumCallsCount 3, stored counts 0 to 3 pass and 4 stops
            // the hint.
            if (PlayerPrefs.GetInt(string.Format("Hint_{0}_Calls", hint.HintType)) > hint.BalanceData.MaximumCallsCount)
            {
                return;
            }
            
            if (!mapObject.IsConnectedToGeneralRoad)
            {
                AddHint(hint);
            }
            else
            {
                RemoveHint(hint);
            }
        }
        
        /// <summary>
        /// Only ever adds. The collect hint leaves the list through the UI callback in ShowHint,
        /// not from here.
        /// </summary>
        private void DispatchCollectProductPleaseHint(IMapObject mapObject)
        {
            if (mapObject.MapID == null)
            {
                return;
            }
            
            if (mapObject.MapID.Value <= 0)
            {
                return;
            }
            
            if (!mapObject.IsConstructed)
            {
                return;
            }
            
            IHint hint = jInjectionBinder.GetInstance<IHint>();
            hint.HintType = HintType.CollectProductPlease;
            hint.TroubleBuildingID = mapObject.MapID;
            hint.TroubleBuildingTypeID = mapObject.ObjectTypeID;
            hint.TargetSector = mapObject.BusinessSectorID;
            hint.Priority = 2;
            if (PlayerPrefs.GetInt(string.Format("Hint_{0}_Calls", hint.HintType)) > hint.BalanceData.MaximumCallsCount)
            {
                return;
            }
            
            AddHint(hint);
        }
        
        /// <summary>
        /// Same placement checks as the collect hint. It is reached for functional production
        /// buildings, from the production signal or the start-up scan.
        /// </summary>
        private void DispatchWeAreReadyToStartProductionHint(IMapObject mapObject)
        {
            if (mapObject.MapID == null)
            {
                return;
            }
            
            if (mapObject.MapID.Value <= 0)
            {
                return;
            }
            
            if (!mapObject.IsConstructed)
            {
                return;
            }
            
            IHint hint = jInjectionBinder.GetInstance<IHint>();
            hint.HintType = HintType.WeAreReadyToStartProduction;
            hint.TroubleBuildingID = mapObject.MapID;
            hint.TroubleBuildingTypeID = mapObject.ObjectTypeID;
            hint.TargetSector = mapObject.BusinessSectorID;
            hint.Priority = 2;
            if (PlayerPrefs.GetInt(string.Format("Hint_{0}_Calls", hint.HintType)) > hint.BalanceData.MaximumCallsCount)
            {
                return;
            }
            
            AddHint(hint);
        }

        /// <summary>
        /// One city-wide hint with no building attached. It scans all maps and adds the hint on the
        /// first building without energy; if none is found, it removes the hint.
        /// </summary>
        private void DispatchYouNeedElectricityHint()
        {
            IHint hint = jInjectionBinder.GetInstance<IHint>();
            hint.HintType = HintType.YouNeedElectricity;
            hint.Priority = 1;
            if (PlayerPrefs.GetInt(string.Format("Hint_{0}_Calls", hint.HintType)) > hint.BalanceData.MaximumCallsCount)
            {
                return;
            }
            
            foreach (var cityMap in jGameManager.CurrentUserCity.CityMaps)
            {
                var mapObjects = cityMap.MapObjects;
                foreach (var mapObject in mapObjects)
                {
                    if (mapObject is IBuildingWithElectricity buildingWithElectricity &&
                        !buildingWithElectricity.IsEnabledEnergy)
                    {
                        AddHint(hint);
                        return;
                    }
                }
            }
            
            RemoveHint(hint);
        }

        /// <summary>
        /// Quests in the Achived state add the claim hint and quests in the Completed state remove
        /// it. Any other state leaves the list unchanged.
        /// </summary>
        private void DispatchClaimRewardForQuestHint(IQuest quest)
        {
            IHint hint = jInjectionBinder.GetInstance<IHint>();
            hint.HintType = HintType.ClaimRewardForQuest;
            hint.Priority = 3;
            hint.TargetQuestID = quest.QuestId;
            if (PlayerPrefs.GetInt(string.Format("Hint_{0}_Calls", hint.HintType)) > hint.BalanceData.MaximumCallsCount)
            {
                return;
            }
            
            switch (quest.QuestState)
            {
                case UserQuestStates.Achived:
                    AddHint(hint);
                    break;
                case UserQuestStates.Completed:
                    RemoveHint(hint);
                    break;
            }
        }
        
        /// <summary>
        /// Points the hint at the City Hall found by type. The hint is added while AwardTaken is 0
        /// and removed otherwise.
        /// </summary>
        private void DispatchClaimRewardForAchievementHint(Achievements.IUserAchievement userAchievement)
        {
            IMapObject targetMapObject = jGameManager.CurrentUserCity.GetMapObjectInCityByType(MapObjectintTypes.CityHall);
            IHint hint = jInjectionBinder.GetInstance<IHint>();
            hint.HintType = HintType.ClaimRewardForAchievement;
            hint.Priority = 3;
            hint.TargetAchievementID = userAchievement.BalanceID;
            hint.TroubleBuildingID = targetMapObject.MapID;
            hint.TroubleBuildingTypeID = targetMapObject.ObjectTypeID;
            hint.TargetSector = targetMapObject.BusinessSectorID;
            if (PlayerPrefs.GetInt(string.Format("Hint_{0}_Calls", hint.HintType)) > hint.BalanceData.MaximumCallsCount)
            {
                return;
            }
            
            if (userAchievement.AwardTaken == 0)
            {
                AddHint(hint);
            }
            else
            {
                RemoveHint(hint);
            }
        }

        /// <summary>
        /// Chooses the order desk building from the parent sector: sector 1 uses the villager desk
        /// and any other sector the young desk. The hint is added while the slot has enough
        /// resources and removed otherwise.
        /// </summary>
        private void DispatchYouAreReadyToCompleteOrderHint(IOrderSlot orderSlot)
        {            
            MapObjectintTypes targetMapObjectType = orderSlot.ParentOrderDeskBusinessSectorID.Value == 1
                ? MapObjectintTypes.OrderdeskVillager
                : MapObjectintTypes.OrderdeskYoung;
            IMapObject targetMapObject = jGameManager.CurrentUserCity.GetBusinessSectorById(orderSlot.ParentOrderDeskBusinessSectorID)
                .FindMapObject(targetMapObjectType);
            
            IHint hint = jInjectionBinder.GetInstance<IHint>();
            hint.HintType = HintType.YouAreReadyToCompleteOrder;
            hint.Priority = 3;
            hint.OrderID = orderSlot.OrderID;
            hint.TroubleBuildingID = targetMapObject.MapID;
            hint.TroubleBuildingTypeID = targetMapObject.ObjectTypeID;
            hint.TargetSector = orderSlot.ParentOrderDeskBusinessSectorID;
            if (PlayerPrefs.GetInt(string.Format("Hint_{0}_Calls", hint.HintType)) > hint.BalanceData.MaximumCallsCount)
            {
                return;
            }
            
            if (orderSlot.IsResourcesEnoughForComplete)
            {
                AddHint(hint);
            }
            else
            {
                RemoveHint(hint);
            }
        }

        /// <summary>
        /// Builds the same order hint as the ready-state handler and removes it, when an order is
        /// completed or rejected.
        /// </summary>
        private void CancelOrderHint(IOrderSlot orderSlot, Id<IBusinessSector> sectorId)
        {
            MapObjectintTypes targetMapObjectType = orderSlot.ParentOrderDeskBusinessSectorID.Value == 1
                ? MapObjectintTypes.OrderdeskVillager
                : MapObjectintTypes.OrderdeskYoung;
            IMapObject targetMapObject = jGameManager.CurrentUserCity.GetBusinessSectorById(orderSlot.ParentOrderDeskBusinessSectorID)
                .FindMapObject(targetMapObjectType);
            
            IHint hint = jInjectionBinder.GetInstance<IHint>();
            hint.HintType = HintType.YouAreReadyToCompleteOrder;
            hint.Priority = 3;
            hint.OrderID = orderSlot.OrderID;
            hint.TroubleBuildingID = targetMapObject.MapID;
            hint.TroubleBuildingTypeID = targetMapObject.ObjectTypeID;
            hint.TargetSector = targetMapObject.BusinessSectorID;
            RemoveHint(hint);
        }

        /// <summary>
        /// Adds the shop hint for a positive count and then restarts the countdown through
        /// RelaunchTimer, which also hides any hint now on screen. A count of 0 or less removes it.
        /// </summary>
        private void DispatchNewBuildingsAreAvailableHint(int count)
        {
            IHint hint = jInjectionBinder.GetInstance<IHint>();
            hint.HintType = HintType.NewBuildingsAreAvailable;
            hint.Priority = 4;
            if (PlayerPrefs.GetInt(string.Format("Hint_{0}_Calls", hint.HintType)) > hint.BalanceData.MaximumCallsCount)
            {
                return;
            }
            
            if (count > 0)
            {
                AddHint(hint);
                RelaunchTimer();
            }
            else
            {
                RemoveHint(hint);
            }
        }

        /// <summary>
        /// Same flow as the shop hint, for the quest notification count, with a lower Priority
        /// value.
        /// </summary>
        private void DispatchNewQuestAvailableHint(int count)
        {
            IHint hint = jInjectionBinder.GetInstance<IHint>();
            hint.HintType = HintType.NewQuestAvailable;
            hint.Priority = 3;
            if (PlayerPrefs.GetInt(string.Format("Hint_{0}_Calls", hint.HintType)) > hint.BalanceData.MaximumCallsCount)
            {
                return;
            }
            
            if (count > 0)
            {
                AddHint(hint);
                RelaunchTimer();
            }
            else
            {
                RemoveHint(hint);
            }
        }

        /// <summary>
        /// The argument is a fill ratio, not a count. Values of 0.8 or more add the hint and lower
        /// values remove it, so 0.79 removes and 0.8 adds.
        /// </summary>
        private void DispatchIncreaseWarehouseHint(float count)
        {
            IHint hint = jInjectionBinder.GetInstance<IHint>();
            hint.HintType = HintType.IncreaseWarehouse;
            hint.Priority = 2;
            if (PlayerPrefs.GetInt(string.Format("Hint_{0}_Calls", hint.HintType)) > hint.BalanceData.MaximumCallsCount)
            {
                return;
            }
            
            if (count >= 0.8)
            {
                AddHint(hint);
            }
            else
            {
                RemoveHint(hint);
            }
        }

        /// <summary>
        /// Needs a cinema in the city; without one it returns and the list is unchanged. The hint
        /// is added while a video ad is available and removed otherwise. It is checked at start and
        /// on each city map load.
        /// </summary>
        private void DispatchLetsWatchVideosHint(Id<IPlayerProfile> arg1, IUserCity arg2, ICityMap arg3)
        {
            var targetMapObject = jGameManager.CurrentUserCity.GetMapObjectInCityByType(MapObjectintTypes.Cinema);
            if (targetMapObject == null)
                return;
            IHint hint = jInjectionBinder.GetInstance<IHint>();
            hint.TroubleBuildingID = targetMapObject.MapID;
            hint.TroubleBuildingTypeID = targetMapObject.ObjectTypeID;
            hint.HintType = HintType.LetsWatchVideos;
            hint.Priority = 4;
            // The sector is always 1 here, not read from the cinema object.
            hint.TargetSector = new Id<IBusinessSector>(1);
            if (jAdsWrapper.IsVideoAdAvailable)
            {
                AddHint(hint);
            }
            else
            {
                RemoveHint(hint);
            }
        }
    }
}
