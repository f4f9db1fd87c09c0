/*
 * Decides when each soft tutorial is offered. It reacts to game events and dispatches
 * SignalLaunchSoftTutorial with waitForPanelsClose false, and the listening views decide whether
 * the tutorial actually runs. PostConstruct subscribes once to the preloader-hide signal and, on
 * the first city map load, to the gameplay signals. Launch conditions combine player level, quest
 * state, spare power-station capacity and a saved pref flag. SoftTutorialCompleted reports a
 * finished tutorial to the server and retries the level- and quest-gated launches.
 * IsSomeTutorialNowWorking is the flag SoftTutorialView uses to allow only one soft tutorial at a
 * time.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.Settings.GamePrefs;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using strange.extensions.signal.impl;
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial
{
    public class SoftTutorial : ISoftTutorial
    {
        [Inject] public IGamePrefs                                          jGamePrefs                   { get; set; }
        [Inject] public IServerCommunicator                                 jServerCommunicator          { get; set; }
        [Inject] public IPlayerProfile                                      jPlayerProfile               { get; set; }
        [Inject] public IBuildingsUnlockData                                jBuildingsUnlockData         { get; set; }
        [Inject] public IGameManager                                        jGameManager                 { get; set; }
        [Inject] public IUserQuestData                                      jUserQuestData               { get; set; }
        [Inject] public SignalLaunchSoftTutorial                            jSignalLaunchSoftTutorial    { get; set; }
        [Inject] public SignalOnCityMapLoaded                               jSignalOnCityMapLoaded       { get; set; }
        [Inject] public SignalOnShownPanel                                  jSignalOnShownPanel          { get; set; }
        [Inject] public SignalOnBuildingRepaired                            jSignalOnBuildingRepaired    { get; set; }
        [Inject] public UserLevelUpSignal                                   jUserLevelUpSignal           { get; set; }
        [Inject] public SignalBuildFinishVerificated                        jSignalBuildFinishVerificated{ get; set; }
        [Inject] public SignalPreloaderCloudHideEnded                       jSignalPreloaderCloudHideEnded{ get; set; }
        [Inject] public SignalSoftTutorialCompleted                         jSignalSoftTutorialCompleted { get; set; }
        [Inject] public ProductReadySignal                                  jProductReadySignal          { get; set; }
        [Inject] public SignalOnQuestUnlock                                 jSignalOnQuestUnlock         { get; set; }
        [Inject] public SignalOnQuestCompletedOnServer                      jSignalOnQuestCompletedOnServer {get;set;}
        [Inject] public SignalOnBuildingRoadConnectionChanged               jSignalOnBuildingRoadConnectionChanged{ get; set; }

        /// <summary>
        /// Set and cleared by SoftTutorialView. While it is true, further launch requests are
        /// dropped.
        /// </summary>
        public Boolean IsSomeTutorialNowWorking { get; set; }

        [PostConstruct]
        public void PostConstruct()
        {
            jSignalPreloaderCloudHideEnded.AddOnce(OnPreloaderCloudHideEnded);
            // Gameplay listeners are added only after the first city map load, so earlier events
            // are not seen here. Because of AddOnce, later map loads do not add the listeners
            // again.
            jSignalOnCityMapLoaded.AddOnce((a, b) =>
                                          {
                                              jSignalSoftTutorialCompleted.AddListener(OnSoftTutorialCompleted);
                                              jSignalOnShownPanel.AddListener(OnShownPanel);
                                              jSignalOnBuildingRepaired.AddListener(OnBuildingRepaired);
                                              jUserLevelUpSignal.AddListener(OnUserLevelUp);
                                              jSignalBuildFinishVerificated.AddListener(OnBuildFinishVerificated);
                                              jProductReadySignal.AddListener(OnProductReady);
                                              jSignalOnQuestUnlock.AddListener(OnQuestUnlock);
                                              jSignalOnQuestCompletedOnServer.AddListener(OnQuestCompletedOnServer);
                                              jSignalOnBuildingRoadConnectionChanged.AddListener(OnRoadConnectionChanged);
                                          });
        }

        private void OnRoadConnectionChanged(IMapObject obj)
        {
            // Fires only for a cinema that is connected to the general road. Other road changes
            // are ignored.
            if (obj.MapObjectType == MapObjectintTypes.Cinema && obj.IsConnectedToGeneralRoad)
            {
                jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.WatchCinema, false);
            }
        }

        private void OnQuestCompletedOnServer(IQuest quest, List<IAwardAction> awards)
        {
            // Finishing the city order desk quest on the server is what leads to the Cinema
            // tutorial.
            if (quest.QuestId == TutorialConst.QuestSendOrdersInCityOD)
            {
                jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.Cinema, false);
            }
        }

        private void OnPreloaderCloudHideEnded()
        {
            // Dispatch order matters. If Electricity is allowed to launch, its view takes
            // IsSomeTutorialNowWorking, and the next two dispatches return early in their views.
            // The later ones act only when the earlier ones are not allowed.
            TryLaunchCasinoRepair();
            if (FindNoElectricityDwelling())
            {
                jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.Electricity, false);
                jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.IndustrialOrderDesk_ProduceIron, false);
                jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.IndustrialOrderDesk_CollectIron, false);
            }

            TryLaunchIntroLevel4();
            TryLaunchCityOrderDeskSendOrders();
        }

        private void OnSoftTutorialCompleted(SoftTutorialType softTutorialType)
        {
            // Chains the iron-production tutorial after Electricity. It is dropped if another soft
            // tutorial took the flag first, for example one launched from SoftTutorialCompleted.
            if (softTutorialType == SoftTutorialType.Electricity)
            {
                jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.IndustrialOrderDesk_ProduceIron, false);
            }
        }

        private void OnProductReady(IProduceSlot produceSlot, Id<IMapObject> arg2)
        {
            // The "Iron_Produced_Once" pref limits this to the first time iron is ready while a
            // dwelling lacks power. The flag is set after the dispatch, whether or not a view
            // actually launched.
            if (FindNoElectricityDwelling() && produceSlot.ItemDataIsProducing.OutcomingProducts == TutorialConst.IronID && jGamePrefs.GetInt("Iron_Produced_Once") == 0)
            {
                jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.IndustrialOrderDesk_CollectIron, false);
                jGamePrefs.SetInt("Iron_Produced_Once", 1);
            }
        }

        /// <summary>
        /// Returns the Town view of a level-0 dwelling, but only while the power station has no
        /// free power; otherwise it returns null. Callers test the result in if conditions through
        /// Unity's object-to-bool conversion.
        /// </summary>
        protected MapObjectView FindNoElectricityDwelling()
        {
            IMapObject noElectricityDwellingNotNull = null;
            if (!jGameManager.GlobalCityMap.PowerStation.HasFreePower)
            {
                foreach (IMapObject mapObject in jGameManager.GetMap(BusinessSectorsTypes.Town.GetBusinessSectorId()).MapObjects)
                {
                    if (mapObject.MapObjectType == MapObjectintTypes.DwellingHouse)
                    {
                        // If several dwellings match, the last one found in MapObjects wins.
                        if (mapObject.Level == 0)
                        {
                            noElectricityDwellingNotNull = mapObject;
                        }
                    }
                }
            }

            return noElectricityDwellingNotNull != null ? jGameManager.GetMapView(BusinessSectorsTypes.Town.GetBusinessSectorId()).GetMapObjectById(noElectricityDwellingNotNull.MapID) : null;
        }

        /// <summary>
        /// Called by SoftTutorialView once every action of a tutorial is done. The tutorial that
        /// just finished is not retried, so it is not dispatched again right away.
        /// </summary>
        public void SoftTutorialCompleted(SoftTutorialType softTutorialType)
        {
            jServerCommunicator.SoftTutorialCompleted(softTutorialType);
            if (softTutorialType != SoftTutorialType.IntroLevel4)
            {
                TryLaunchIntroLevel4();
            }

            if (softTutorialType != SoftTutorialType.CityOrderDeskSendOrders)
            {
                TryLaunchCityOrderDeskSendOrders();
            }
        }

        private void OnShownPanel(UIPanelView panelView)
        {
        }

        private void OnBuildingRepaired(Id<IMapObjectType> objectTypeID, Id<IMapObject> mapID)
        {
        }

        /// <summary>
        /// A level-up retries only the level-gated tutorials. The quest-gated one is handled by
        /// OnQuestUnlock.
        /// </summary>
        private void OnUserLevelUp(LevelUpStructure levelUpStructure)
        {
            TryLaunchCasinoRepair();
            TryLaunchIntroLevel4();
        }

        private void OnBuildFinishVerificated(IMapObject obj)
        {
            // A new dwelling may push demand past capacity, so the electricity check runs again. A
            // new agricultural field tries the wheat tutorial instead.
            if (obj.MapObjectType == MapObjectintTypes.DwellingHouse)
            {
                if (FindNoElectricityDwelling())
                {
                    jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.Electricity, false);
                }
            }
            else if (obj.MapObjectType == MapObjectintTypes.AgriculturalField)
            {
                TryLaunchPlantWheat();
            }
        }

        private void OnQuestUnlock(IQuest quest)
        {
            if (quest.QuestId == TutorialConst.QuestSendOrdersInCityOD)
            {
                TryLaunchCityOrderDeskSendOrders();
            }
        }

        /// <summary>
        /// Level 2 or higher offers Casino, and IntroLevel4 and PlantWheat need level 3 or higher.
        /// For example, at level 2 OnUserLevelUp dispatches only Casino.
        /// </summary>
        private void TryLaunchCasinoRepair()
        {
            if (jPlayerProfile.CurrentLevelData.CurrentLevel >= 2)
            {
                jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.Casino, false);
            }
        }

        private void TryLaunchIntroLevel4()
        {
            if (jPlayerProfile.CurrentLevelData.CurrentLevel >= 3)
            {
                jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.IntroLevel4, false);
            }
        }

        private void TryLaunchPlantWheat()
        {
            if (jPlayerProfile.CurrentLevelData.CurrentLevel >= 3)
            {
                jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.PlantWheat, false);
            }
        }

        private void TryLaunchCityOrderDeskSendOrders()
        {
            IQuest cityOrdersQuest = jUserQuestData.GetQuestById(TutorialConst.QuestSendOrdersInCityOD);
            // Skips a quest that is missing or not active.
            if (cityOrdersQuest != null && cityOrdersQuest.IsActive)
            {
                jSignalLaunchSoftTutorial.Dispatch(SoftTutorialType.CityOrderDeskSendOrders, false);
            }
        }
    }

    /// <summary>
    /// Arguments: the tutorial to launch, and whether to wait until open panels close.
    /// </summary>
    public class SignalLaunchSoftTutorial : Signal<SoftTutorialType, Boolean> { }
    public class SignalSoftTutorialCompleted : Signal<SoftTutorialType> { }
}
