/*
 * Keeps the main game HUD in step with the player's state and sends the player's HUD actions out
 * as signals. Injected signals feed it level-ups, happiness, warehouse, notification, build,
 * achievement and tutorial events, and it redraws counters, badges and which buttons are visible
 * or enabled. The shop badges are counts it computes from map-object, unlock and per-level limit
 * data. Button handlers dispatch show-panel signals, and most of them also switch road build mode
 * off and announce that a panel was opened, which in turn closes the road tools. Four private
 * flags plus the IsRoadContainerEnabled property hold the road tool state that the road handlers
 * and construction signals share.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.ExternalServices.Model.api;
using Assets.Scripts.Engine.UI.Views.Bank;
using Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPanel;

using UnityEngine;
using UnityEngine.UI;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.Engine.UI.Views.ConstractConfirmPanel;
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.Engine.UI.Extensions.AchievementPanel;
using AllaVex.Engine.UI.Extensions.FriendListPanel;
using AllaVex.Engine.UI.Extensions.MapObjects.Warehouse;
using AllaVex.Engine.UI.Extensions.NotificationsPanel;
using AllaVex.Engine.UI.Extensions.QuestPanel;
using AllaVex.Engine.UI.Extensions.Trade;
using AllaVex.Engine.UI.Views.SettingsPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.City.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.InGameNotifications;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Controllers;
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.Achievements;
using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;
using AllaVex.Engine.UI;
using MapObjectintTypes = AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes;
using AllaVex.GameLogic.Utilities;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.Quests;

namespace Assets.Scripts.Engine.UI.Views.Hud
{
    /// <summary>
    /// Subscriptions are split: PostConstruct subscribes to level, happiness, bottom-panel and
    /// panel-opened signals, while Awake subscribes to the rest once the tooltip and the first
    /// badge and tutorial state are applied.
    /// </summary>
    public class HudView : UIPanelView
    {
        #region Inspector Variables
        /// <summary>
        /// Root objects of the three sector shop buttons; OnTutorialStepChanged toggles them by
        /// tutorial progress.
        /// </summary>
        [SerializeField] private GameObject _gameObjectButtonCity;
        [SerializeField] private GameObject _gameObjectButtonAgro;
        [SerializeField] private GameObject _gameObjectButtonIndustrial;

        [SerializeField] private GameObject _gameObjectParticlesCity;
        [SerializeField] private GameObject _gameObjectParticlesAgro;
        [SerializeField] private GameObject _gameObjectParticlesIndustrial;

        /// <summary>
        /// Button components of the sector shops; UpdateShopButtons sets them interactable only
        /// when their sector is unlocked.
        /// </summary>
        [SerializeField] private Button _buttonCity;
        [SerializeField] private Button _buttonAgro;
        [SerializeField] private Button _buttonIndustrial;

        [SerializeField] private Animation _animationButtonCity;
        [SerializeField] private Animation _animationButtonAgro;
        [SerializeField] private Animation _animationButtonIndustrial;

        /// <summary>
        /// Sliders and widgets whose visibility follows tutorial progress or player level.
        /// </summary>
        [SerializeField] private GameObject _gameObjectPopulationSlider;
        [SerializeField] private GameObject _gameObjectHappinessSlider;
        [SerializeField] private GameObject _gameObjectWarehouseSlider;
        [SerializeField] private GameObject _gameObjectNanoGems;
        [SerializeField] private GameObject _gameObjectAchievements;
        [Tooltip("Кнопки, которые при скрытии hiding ui нужно будет вернуть в первоначальное состояние после анимации")]
        [SerializeField] private List<GameObject> _hidingButtons;


        /// <summary>
        /// Counter widgets that take raw numbers from the player profile, happiness and population
        /// data.
        /// </summary>
        [SerializeField] private TextCounterEffect _softAmountCurrency;
        [SerializeField] private TextCounterEffect _hardAmountCurrency;
        [SerializeField] private TextCounterEffect _happinessAmount;
        [SerializeField] private TextCounterEffect _populationAmount;
        [SerializeField] private TextCounterEffect _nanoGemsAmount;
        [SerializeField] private TextTwoValuesCounterEffect _warehouseCounter;
        [SerializeField] private TextValueObject _playerLevelObj;
        /// <summary>
        /// Experience bar filled every frame in Update from current exp over the level's required
        /// exp.
        /// </summary>
        [SerializeField] private Image _playerExpProgressBar;
        [SerializeField] private ValueStageImage _satisfactionBar;
        [SerializeField] private HorizontalProgressBar _warehouseBar;
        [SerializeField] private GameObject _currenciesGameObject;

        [SerializeField] private GameObject _messagesButton;
        [SerializeField] private GameObject _settingsButton;
        [SerializeField] private GameObject _friendsButton;
        [SerializeField] private GameObject _achievementButton;

        /// <summary>
        /// Badge buttons; their Value is a count shown on the badge.
        /// </summary>
        [SerializeField] private HudNotificationButton _messagesNotification;
        [SerializeField] private HudNotificationButton _cityShopNotification;
        [SerializeField] private HudNotificationButton _farmShopNotification;
        [SerializeField] private HudNotificationButton _heavyShopNotification;
        [SerializeField] private HudNotificationButton _achievemntNotification;


        [SerializeField] private UiTooltipPanelView _hudHappinessTooltip;
        [SerializeField] private UiTooltipPanelView _hudPopulationTooltip;
        [SerializeField] private HudTooltipProfile _hudTooltipProfile;

        /// <summary>
        /// Road tool objects: the main road button opens _roadContainer, which holds the add and
        /// remove road buttons.
        /// </summary>
        [SerializeField] private GameObject _gameObjectButtonRoad;
        [SerializeField] private GameObject _gameObjectButtonRoadAdd;

        [SerializeField] private Button _buttonRoad;
        [SerializeField] private Button _buttonRoadAdd;

        [SerializeField] private Animation _animationButtonRoad;

        [SerializeField] private GameObject _gameObjectParticlesRoad;

        [SerializeField] private GameObject _roadContainer;
        [SerializeField] private Image _addRoadImage;
        [SerializeField] private Image _removeRoadImage;

        /// <summary>
        /// Default and grayscale materials switch the add and remove road icons between the normal
        /// and the active look.
        /// </summary>
        [SerializeField] private Material _uiDefaultSpriteMaterial;
        [SerializeField] private Material _uiGrayscaleMaterial;
        /// <summary>
        /// Hidden while a road add or remove mode is active, and shown again whenever
        /// IsRoadContainerEnabled is set.
        /// </summary>
        [SerializeField] private GameObject _hiddingButtonForRoad;

        /// <summary>
        /// Switched on and off together with the HUD bottom panel in OnHudBottomPanelIsVisible.
        /// </summary>
        [SerializeField] private GameObject _hidingUIHolder;
        #endregion

        #region Propeties 
        private const float WideScreenRatio = 1.5f;
        #endregion

        #region Inject

        [Inject] public SignalShowSettingsPanel jSignalShowSettingsPanel { get; set; }
        [Inject] public SignalShowNotificationsPanel jSignalShowNotificationsPanel { get; set; }
        [Inject] public SignalShowBuildingsShopPanel jSignalShowBuildingsShopPanel { get; set; }
        [Inject] public SignalShowTradePanel jSignalShowAuctionPanel { get; set; }
        [Inject] public SignalShowFriendListPanel jSignalShowFriendListPanel { get; set; }
        [Inject] public SignalShowQuestPanel jSignalShowQuestPanel { get; set; }
        [Inject] public SignalShowBankPanel jSignaSignalShowBankPanel { get; set; }
        [Inject] public SignalShowGemsInfoPanel jSignalShowGemsInfoPanel { get; set; }
		
        /// <summary>
        /// Opening any panel through this signal triggers CloseBuildMode, which is subscribed in
        /// PostConstruct.
        /// </summary>
        [Inject] public virtual Assets.LanraRa.UI.Core.Signals.OnPlayerOpenedPanelSignal jSignalOnPlayerOpenedPanel { get; set; }

        [Inject] public SignalWarehouseCapacityChanged jSignalWarehouseCapacityChanged { get; set; }
        [Inject] public UserLevelUpSignal jUserLevelUpSignal { get; set; }

        [Inject] public UpdatePopulationSatisfactionSignal jUpdatePopulationSatisfactionSignal { get; set; }
        [Inject] public SignalOnCancelConstractInView jSignalOnCancelConstractInView { get; set; }
        [Inject] public SignalOnConfirmConstractInView jSignalOnConfirmConstractInView { get; set; }
        [Inject] public SignalOnRecivedNewInGameNotifications jSignalOnRecivedNewInGameNotifications { get; set; }
        [Inject] public SignalOnBuildingUnlocked jOnBuildingUnlockedSignal { get; set; }

        [Inject] public IHintsSystem jHintsSystem { get; set; }
        [Inject] public IPlayerProfile jPlayerProfile { get; set; }
        [Inject] public IGameManager jGameManager { get; set; }
        [Inject] public IConstructionController jConstructionController { get; set; }
        [Inject] public IPlayerSupportWrapper jHelpshift { get; set; }
        [Inject] public SignalBuildRoadModeChange jSignalBuildRoadModeChange { get; set; }
        [Inject] public ICityPopulation jCityPopulation { get; set; }
        [Inject] public IMapObjectsGenerator jMapObjectsGenerator { get; set; }
        [Inject] public OnHudBottomPanelIsVisibleSignal jOnHudBottomPanelIsVisibleSignal { get; set; }
        [Inject] public IBusinessSectorsData jBusinessSectorsData { get; set; }
        [Inject] public ISectorStatusUtil jSectorStatusUtil { get; set; }
        [Inject] public SignalOnUserBusinessSectorsUpdate jSignalOnUserBusinessSectorsUpdate { get; set; }
        [Inject] public SignalOnCityMapLoaded jSignalOnCityMapLoaded { get; set; }
        [Inject] public OnPlayerTooltipClickSignal jOnPlayerTooltipClickSignal { get; set; }
        [Inject] public IMapObjectsData jMapObjectsData { get; set; }
        [Inject] public IUIManager jManagerUi { get; set; }
        [Inject] public IHappinessData jHappinessData { get; set; }
        [Inject] public IBuildingsUnlockData jBuildingsUnlockData { get; set; }
        [Inject] public IUserAchievementsData jUserAchievementData { get; set; }
        [Inject] public IBuildingsForPlayerLevelCount jBuildingsForPlayerLevelCount { get; set; }
        [Inject] public SignalOnMapObjectBuildFinished jOnMapBuildFinishedSignal { get; set; }
        [Inject] public OnShopNotificationChanged jOnShopNotificationChanged { get; set; }
        [Inject] public SignalOnMapObjectBuildStarted jOnMapBuildStartedSignal { get; set; }
        [Inject] public SignalOnBuildingRepaired jSignalOnBuildingRepaired { get; set; }

        [Inject] public SignalShowWarehousePanel jSignalShowWarehousePanel { get; set; }
        [Inject] public ShowAchievementsPanelSignal jShowAchievementsPanelSignal { get; set; }
        [Inject] public IInGameNotificationsManager jInGameNotificationsManager { get; set; }
        [Inject] public IHardTutorial jHardTutorial { get; set; }

        [Inject]
        public SignalOnTutorialStepChanged jSignalOnTutorialStepChanged { get; set; }

        [Inject]
        public SignalOnRoadControlsSetVisible jSignalOnRoadControlsSetVisible { get; set; }

        [Inject] public IUserLevelsData jUserLevelsData { get; set; }

        [Inject] public SignalOnHudViewSoftCurrencyUpdated jSignalOnHudViewSoftCurrencyUpdated { get; set; }

        [Inject] public SignalOnHudViewHardCurrencyUpdated jSignalOnHudViewHardCurrencyUpdated { get; set; }

        [Inject] public SignalOnUserAchievmentsInit jSignalOnUserAchievmentsInit { get; set; }

        [Inject] public OnAchievementsChangedSignal jOnAchievementsChangedSignal { get; set; }

        [Inject] public SignalOnUserAchievementUnlocked jSignalOnUserAchievementUnlocked { get; set; }

        #endregion

        /// <summary>
        /// Read-only accessors return the serialized references as they are, so code that changes
        /// them acts on the live HUD objects.
        /// </summary>
        public GameObject GameObjectHappiness
        {
            get { return _gameObjectHappinessSlider; }
        }

        public GameObject GameObjectNanoGems
        {
            get { return _gameObjectNanoGems; }
        }

        public GameObject GameObjectPopulationSlider
        {
            get { return _gameObjectPopulationSlider; }
        }

        public GameObject GameObjectButtonCity
        {
            get { return _gameObjectButtonCity; }
        }

        public GameObject GameObjectButtonAgro
        {
            get { return _gameObjectButtonAgro; }
        }

        public GameObject GameObjectButtonIndustrial
        {
            get { return _gameObjectButtonIndustrial; }
        }

        public GameObject GameObjectParticlesCity
        {
            get { return _gameObjectParticlesCity; }
        }

        public GameObject GameObjectParticlesAgro
        {
            get { return _gameObjectParticlesAgro; }
        }

        public GameObject GameObjectParticlesIndustrial
        {
            get { return _gameObjectParticlesIndustrial; }
        }

        public Button ButtonCity
        {
            get { return _buttonCity; }
        }

        public Button ButtonAgro
        {
            get { return _buttonAgro; }
        }

        public Button ButtonIndustrial
        {
            get { return _buttonIndustrial; }
        }

        public Animation AnimationButtonCity
        {
            get { return _animationButtonCity; }
        }

        public Animation AnimationButtonAgro
        {
            get { return _animationButtonAgro; }
        }

        public Animation AnimationButtonIndustrial
        {
            get { return _animationButtonIndustrial; }
        }

        public GameObject GameObjectButtonRoad
        {
            get { return _gameObjectButtonRoad; }
        }

        public GameObject GameObjectButtonRoadAdd
        {
            get { return _gameObjectButtonRoadAdd; }
        }

        public GameObject GameObjectParticlesRoad
        {
            get { return _gameObjectParticlesRoad; }
        }

        public Button ButtonRoad
        {
            get { return _buttonRoad; }
        }

        public Button ButtonRoadAdd
        {
            get { return _buttonRoadAdd; }
        }

        public Animation AnimationButtonRoad
        {
            get { return _animationButtonRoad; }
        }

        /// <summary>
        /// Whether the road tool container is open; setting it does not switch _roadContainer
        /// itself, so callers set that right after.
        /// </summary>
        public bool IsRoadContainerEnabled
        {
            get { return _IsRoadContainerEnabled; }
            set
            {
                // The visibility signal goes out only on a real change, so setting the same value
                // twice sends nothing.
                if (_IsRoadContainerEnabled != value)
                {
                    jSignalOnRoadControlsSetVisible.Dispatch(value);
                }

                // Stored after the comparison above, so the check sees the old value.
                this._IsRoadContainerEnabled = value;

                this._hiddingButtonForRoad.SetActive(value);

                // On close, both road icons go back to the default look so a later reopen does not
                // show a stale active mode.
                if (!_IsRoadContainerEnabled)
                {
                    SetImageButtonUntoggled(_addRoadImage);
                    SetImageButtonUntoggled(_removeRoadImage);
                }
            }
        }


        #region MonoBehaviours
        /// <summary>
        /// Uses injected members, so it relies on injection being done before Awake runs; applies
        /// the current notifications and tutorial step first, then subscribes, so the HUD starts
        /// consistent even before any signal arrives.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _hudTooltipProfile.Init();
            UpdateMailNotifications(jInGameNotificationsManager.InGameNotifications);

            OnTutorialStepChanged(jHardTutorial.CurrentStep);

            AddListenersOnAwake();
        }

        /// <summary>
        /// Refreshes every label and shop button each time the HUD is shown, since counters may
        /// have changed while it was hidden.
        /// </summary>
        public override void Show()
        {
            base.Show();
            InitLabels();
            UpdateShopButtons();
            // The happiness slider appears only once the zero-based player level reaches
            // LevelToOpenHappiness.
            _gameObjectHappinessSlider.SetActive(jPlayerProfile.CurrentLevelData.CurrentLevel >= jUserLevelsData.LevelToOpenHappiness);

            // jSignalOnEnabledPanel is inherited from the base panel view and announces this panel
            // as shown.
            jSignalOnEnabledPanel.Dispatch(this);
        }

        /// <summary>
        /// Fills all counters from current data; the level label shows the zero-based level plus
        /// one, so a stored 0 reads "1".
        /// </summary>
        void InitLabels()
        {
            _playerLevelObj.Value = (jPlayerProfile.CurrentLevelData.CurrentLevel + 1).ToString();
            UpdateMoneyCounters();
            UpdateWarehouseCapacity();
            UpdateCityPopulationCounter();

            var satisfaction = jHappinessData.TotalHappinessPercent;
            _happinessAmount.text = satisfaction;
            // Happiness comes as a percent, so 75 becomes a bar value of 0.75.
            _satisfactionBar.Value = satisfaction * 0.01f;
        }

        /// <summary>
        /// Counts unread notifications; for example 3 notifications with 1 unread keep the badge
        /// visible with 1 and show the messages button, while 3 read ones keep the badge visible
        /// with 0 and hide the button.
        /// </summary>
        void UpdateMailNotifications(List<IInGameNotification> notifications)
        {
            _messagesNotification.gameObject.SetActive(notifications.Count != 0);
            var notificationsCount = 0;
            for (int index = 0; index < notifications.Count; index++)
            {
                var notification = notifications[index];
                if (!notification.IsRead)
                {
                    notificationsCount++;
                }
            }
            _messagesNotification.Value = notificationsCount;
            _messagesButton.SetActive(notificationsCount > 0);
        }

        /// <summary>
        /// Enables each sector shop button only when jGameManager reports its sector unlocked, then
        /// refreshes the badge counts.
        /// </summary>
        private void UpdateShopButtons()
        {
            this._buttonCity.interactable =
                 !jGameManager.IsSectorLocked(BusinessSectorsTypes.Town.GetBusinessSectorId());

            // The industrial button is checked for null here; its visibility is set separately by
            // RefreshHeavyButton.
            if (_buttonIndustrial != null)
            {
                this._buttonIndustrial.interactable =
                     !jGameManager.IsSectorLocked(BusinessSectorsTypes.HeavyIndustry.GetBusinessSectorId());
            }

            this._buttonAgro.interactable =
                  !jGameManager.IsSectorLocked(BusinessSectorsTypes.Farm.GetBusinessSectorId());
            UpdateShopNotifications();
        }


        /// <summary>
        /// Badge counts are computed only after the hard tutorial is completed; before that, badges
        /// and hint counts keep whatever they last held.
        /// </summary>
        void UpdateShopNotifications()
        {
            if (jHardTutorial.IsTutorialCompleted)
            {
                // Sector ids 1, 3 and 5 feed the city, heavy and farm badges in that order.
                var cityBuildingsCount = GetCountBuildingsForSector(1);

                var heavyBuildingsCount = GetCountBuildingsForSector(3);
                var farmBuildingsCount = GetCountBuildingsForSector(5);
                var achivements = GetUnclaimedAchivementsCount();

                _cityShopNotification.Value = cityBuildingsCount;
                _heavyShopNotification.Value = heavyBuildingsCount;
                _farmShopNotification.Value = farmBuildingsCount;
                _achievemntNotification.Value = achivements;

                // Hint counts for heavy and farm are forced to 0 while jSectorStatusUtil reports
                // their sector locked; the city count is passed as is.
                jHintsSystem.CityBuildingsCount = cityBuildingsCount;
                jHintsSystem.HeavyBuildingsCount = !jSectorStatusUtil.IsSectorLocked(BusinessSectorsTypes.HeavyIndustry.GetBusinessSectorId()) ? heavyBuildingsCount : 0;
                jHintsSystem.FarmBuildingsCount = !jSectorStatusUtil.IsSectorLocked(BusinessSectorsTypes.Farm.GetBusinessSectorId()) ? farmBuildingsCount : 0;
            }
        }


        int GetUnclaimedAchivementsCount()
        {
            return jUserAchievementData.UnclaimedAchivementAmount;
        }

        /// <summary>
        /// Counts how many more buildings of this sector the player may place now, summed over the
        /// sector's level-0 map objects that pass the type filter and have their non-level unlock
        /// conditions met.
        /// </summary>
        int GetCountBuildingsForSector(Id<IBusinessSector> businessSectorID)
        {
            var buildingsCount = 0;
            List<IMapObject> mapObjects = GetMapObjectTypes(FilterMapObjectByTypes, businessSectorID);

            var buildingsLevelsUnlock = jBuildingsUnlockData.UnlockLevels;

            int playerLevel = jPlayerProfile.CurrentLevelData.CurrentLevel;

            for (int i = 0; i < mapObjects.Count; i++)
            {
                var objectType = mapObjects[i].ObjectTypeID;

                if (HasNonAchievedConditions(objectType))
                    continue;

                // Despite its name, buildingPrototype holds how many of this object type the
                // current city already has.
                var buildingPrototype = jGameManager.CurrentUserCity.GetMapObjectsCountInCity(objectType);
                var buildingsForCurrentPlayerLevel = jBuildingsForPlayerLevelCount.GetBuildingCountForPlayerLevel(playerLevel, objectType);
                int nextPlayerLevelForBuild;
                // Picks the player level at which this type is buildable: when the city already
                // has as many as allowed, the next level that raises the limit, or the unlock
                // level when the limit is -1; otherwise the unlock level, or 1 when the type has
                // no unlock entry.
                if (buildingPrototype >= buildingsForCurrentPlayerLevel)
                {
                    // Counts are never negative, so a limit of -1 always lands in this branch;
                    // such a type adds nothing below because the limit is not above 0.
                    if(buildingsForCurrentPlayerLevel == -1)
                    {
                        nextPlayerLevelForBuild = !buildingsLevelsUnlock.ContainsKey(objectType) ? -1 : jBuildingsUnlockData.UnlockLevels[objectType];
                    }
                    else
                    {
                        nextPlayerLevelForBuild = jBuildingsForPlayerLevelCount.GetNextAvailableBuildingPlayerLevel(buildingsForCurrentPlayerLevel, objectType);
                    }
                }
                else
                {
                    nextPlayerLevelForBuild = !buildingsLevelsUnlock.ContainsKey(objectType) ? 1 : jBuildingsUnlockData.UnlockLevels[objectType];
                }

                // Skips types whose needed level is above the player's; for example a type
                // unlocked at level 2 is skipped at level 1.
                if (nextPlayerLevelForBuild > jPlayerProfile.CurrentLevelData.CurrentLevel) continue;

                // Adds the limit minus the built count; for example a limit of 3 with 1 built adds
                // 2, and a limit of 3 with 3 built adds 0.
                if (buildingsForCurrentPlayerLevel > 0)
                {
                    buildingsCount += buildingsForCurrentPlayerLevel - buildingPrototype;
                }
            }
            return buildingsCount;
        }


        /// <summary>
        /// Returns true at the first unmet unlock condition for the type, reading the unlock data
        /// with 0 as the second argument.
        /// </summary>
        private bool HasNonAchievedConditions(Id<IMapObjectType> objectType)
        {
            var buildingsUnlockData = jBuildingsUnlockData.GetUnlockData(objectType, 0);
            foreach (var condition in buildingsUnlockData.UnlockConditions)
            {
                // user level conditions are skepped in hints
                if (condition.ConditionType == ConditionTypes.UserLevelAchived)
                    continue;

                // Each condition's local state is initialised before IsAchived is read.
                condition.InitLocalStateData();

                if (!condition.IsAchived)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Despite the name, returns map objects, not types: each object of the sector at most
        /// once, only those at Level 0 and accepted by filterFunc.
        /// </summary>
        List<IMapObject> GetMapObjectTypes(Func<IMapObject, bool> filterFunc, Id<IBusinessSector> businessSectorID)
        {
            var retVal = new List<IMapObject>();
            var allMapObjects = jMapObjectsData.GetAllMapObjectsForSector(businessSectorID);
            for (int i = 0; i < allMapObjects.Count; i++)
            {
                // The Contains check makes the list free of duplicates, at the cost of a linear
                // scan per element.
                if (!retVal.Contains(allMapObjects[i]) && allMapObjects[i].Level == 0 && filterFunc.Invoke(allMapObjects[i]))
                    retVal.Add(allMapObjects[i]);
            }
            return retVal;
        }

        /// <summary>
        /// Rejects roads, the warehouse and the other service buildings, so the eight listed types
        /// never count toward shop badges.
        /// </summary>
        private static bool FilterMapObjectByTypes(IMapObject mapObj)
        {
            // The non-short-circuit & evaluates every comparison, but the result equals that of &&
            // since each operand is a plain bool.
            return
                mapObj.MapObjectType != MapObjectintTypes.Road &
                mapObj.MapObjectType != MapObjectintTypes.Warehouse &
                mapObj.MapObjectType != MapObjectintTypes.CityHall &
                mapObj.MapObjectType != MapObjectintTypes.OrderDesk &
                mapObj.MapObjectType != MapObjectintTypes.Cinema &
                mapObj.MapObjectType != MapObjectintTypes.CityOrderDesk &
                mapObj.MapObjectType != MapObjectintTypes.HeadQuarter &
                mapObj.MapObjectType != MapObjectintTypes.Laboratory;
        }

        /// <summary>
        /// Runs when any panel is opened; since OnRoadButtonClick toggles, calling it only while
        /// the container is open makes it a close.
        /// </summary>
        private void CloseBuildMode()
        {
            if (IsRoadContainerEnabled)
            {
                OnRoadButtonClick();
            }
        }

        /// <summary>
        /// Redraws the experience bar each frame while visible.
        /// </summary>
        void Update()
        {
            if (Visible)
            {
                // When the level is at or past the count of level entries, the previous level's
                // requirement is used; with 10 entries and level 10 the bar uses Levels[9].
                if (jPlayerProfile.CurrentLevelData.ObjectUserLevelsesBalanceData.Levels.Count <= jPlayerProfile.CurrentLevelData.CurrentLevel)
                {
                    // Exp is divided as float, so 250 exp of a 1000 requirement fills 0.25.
                    _playerExpProgressBar.fillAmount = jPlayerProfile.CurrentLevelData.CurrentExp /
                                                       (float)jPlayerProfile.CurrentLevelData.ObjectUserLevelsesBalanceData.Levels[jPlayerProfile.CurrentLevelData.CurrentLevel - 1].Experience;
                }
                else
                {
                    _playerExpProgressBar.fillAmount = jPlayerProfile.CurrentLevelData.CurrentExp /
                                                       (float)jPlayerProfile.CurrentLevelData.ObjectUserLevelsesBalanceData.Levels[jPlayerProfile.CurrentLevelData.CurrentLevel].Experience;
                }
            }
        }
        #endregion

        /// <summary>
        /// Grayscale at half alpha marks a road mode as active.
        /// </summary>
        private void SetImageButtonToggled(Image img)
        {
            img.material = _uiGrayscaleMaterial;
            img.color = new Color(1f, 1f, 1f, 0.5f);
        }

        private void SetImageButtonUntoggled(Image img)
        {
            img.material = _uiDefaultSpriteMaterial;
            img.color = Color.white;
        }

        #region Event Handlers
        /// <summary>
        /// Runs when injection completes, before Awake's subscriptions, so these four listeners are
        /// in place from the start.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            jOnHudBottomPanelIsVisibleSignal.AddListener(OnHudBottomPanelIsVisible);
            jUserLevelUpSignal.AddListener(OnLevelUp);
            jUpdatePopulationSatisfactionSignal.AddListener(OnPopulationHappinessChange);
            jSignalOnPlayerOpenedPanel.AddListener(CloseBuildMode);
        }

        void AddListenersOnAwake()
        {
            jSignalWarehouseCapacityChanged.AddListener(UpdateWarehouseCapacity);
            jSignalOnRecivedNewInGameNotifications.AddListener(UpdateMailNotifications);
            // Build started, finished, repaired and unlock events all just rerun
            // UpdateShopButtons, since each can change buildable counts or sector locks.
            jOnMapBuildFinishedSignal.AddListener((IMapObject mapObject) => { UpdateShopButtons(); });
            jOnBuildingUnlockedSignal.AddListener((Id<IMapObjectType> notifications) => { UpdateShopButtons(); });
            jOnMapBuildStartedSignal.AddListener((IMapObject notifications) => { UpdateShopButtons(); });
            jSignalOnBuildingRepaired.AddListener((Id<IMapObjectType> type, Id<IMapObject> Id) => { UpdateShopButtons(); });

            // Achievement events rerun UpdateShopButtons because it also refreshes the unclaimed
            // achievements badge.
            jSignalOnUserAchievmentsInit.AddListener(UpdateShopButtons);
            jOnAchievementsChangedSignal.AddListener((List<IUserAchievement> list) => { UpdateShopButtons(); });
            jSignalOnUserAchievementUnlocked.AddListener((IUserAchievement achievement) => { UpdateShopButtons(); });

            // Cancelling or confirming a construction closes the road tools: the setter resets the
            // icons, the container is hidden and build road mode is switched off.
            jSignalOnCancelConstractInView.AddListener(() =>
            {
                IsRoadContainerEnabled = false;
                _roadContainer.SetActive(IsRoadContainerEnabled);
                jSignalBuildRoadModeChange.Dispatch(false);
            });
            jSignalOnConfirmConstractInView.AddListener(() =>
            {
                IsRoadContainerEnabled = false;
                _roadContainer.SetActive(IsRoadContainerEnabled);
                jSignalBuildRoadModeChange.Dispatch(false);
            });

            jSignalOnTutorialStepChanged.AddListener(OnTutorialStepChanged);
        }

        /// <summary>
        /// Mirrors InitLabels for happiness, and refreshes the happiness tooltip only while it is
        /// shown; the cast requires that tooltip to be a HudTooltipSatisfaction.
        /// </summary>
        void OnPopulationHappinessChange(IHappinessData happiness)
        {
            var totalHappiness = happiness.TotalHappinessPercent;
            _happinessAmount.text = totalHappiness;
            _satisfactionBar.Value = totalHappiness * 0.01f;
            if (_hudHappinessTooltip.Visible)
                ((HudTooltipSatisfaction)_hudHappinessTooltip).UpdateToolTip();
        }

        /// <summary>
        /// On the level-up that reaches the happiness unlock level, the bar and text start at zero
        /// and the slider is shown; other level-ups only refresh the label and shops.
        /// </summary>
        void OnLevelUp(LevelUpStructure levelUpStructure)
        {
            if (levelUpStructure.lvlAfterLvlUp == jUserLevelsData.LevelToOpenHappiness)
            {
                _satisfactionBar.Value = 0;
                _happinessAmount.text = 0;
                _gameObjectHappinessSlider.SetActive(true);
            }
			
            _playerLevelObj.Value = (jPlayerProfile.CurrentLevelData.CurrentLevel + 1).ToString();
            UpdateShopButtons();
        }

        /// <summary>
        /// Applies tutorial gates, which rely on StepType values being ordered by progress:
        /// population, warehouse, level and currencies appear from s3_11_SelectPeopleOnMarket on,
        /// the city button from s3_SelectHouseBtn, and settings, farm and achievements only after
        /// the tutorial is completed.
        /// </summary>
        void OnTutorialStepChanged(StepType stepType)
        {
            UpdateShopButtons();
            // The road button is shown on every step change, whatever the step.
            _gameObjectButtonRoad.SetActive(true);
            _gameObjectPopulationSlider.SetActive((jHardTutorial.IsTutorialCompleted || (jHardTutorial.CurrentStep >= StepType.s3_11_SelectPeopleOnMarket)));
            _gameObjectWarehouseSlider.SetActive((jHardTutorial.IsTutorialCompleted || (jHardTutorial.CurrentStep >= StepType.s3_11_SelectPeopleOnMarket)));
            _playerLevelObj.gameObject.SetActive((jHardTutorial.IsTutorialCompleted || (jHardTutorial.CurrentStep >= StepType.s3_11_SelectPeopleOnMarket)));
            _currenciesGameObject.SetActive((jHardTutorial.IsTutorialCompleted || (jHardTutorial.CurrentStep >= StepType.s3_11_SelectPeopleOnMarket)));
            _gameObjectButtonCity.SetActive((jHardTutorial.IsTutorialCompleted || (jHardTutorial.CurrentStep >= StepType.s3_SelectHouseBtn)));
            _settingsButton.SetActive(jHardTutorial.IsTutorialCompleted);
            _gameObjectButtonAgro.SetActive(jHardTutorial.IsTutorialCompleted);
            // Nano gems stay hidden while the profile still allows the casino soft tutorial to
            // launch.
            _gameObjectNanoGems.SetActive(!jPlayerProfile.IsAllowToLaunchSoftTutorial(SoftTutorialType.Casino));

            _gameObjectAchievements.SetActive(jHardTutorial.IsTutorialCompleted);

            RefreshHeavyButton();
        }

        /// <summary>
        /// The industrial button exists only from s7_20_ConstructionPanelIsVisible on and is then
        /// enabled only for an unlocked sector.
        /// </summary>
        void RefreshHeavyButton()
        {
            if (jHardTutorial.CurrentStep >= StepType.s7_20_ConstructionPanelIsVisible)
            {
                _buttonIndustrial.gameObject.SetActive(true);
                _buttonIndustrial.interactable =
                     !jGameManager.IsSectorLocked(BusinessSectorsTypes.HeavyIndustry.GetBusinessSectorId());
            }

            else
            {
                _buttonIndustrial.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reapplies the heavy button state after the base toggle, so its tutorial and lock rules
        /// win over a blanket enable or disable.
        /// </summary>
        public override void SetButtonsAndTogglesEnabled(bool enabled)
        {
            base.SetButtonsAndTogglesEnabled(enabled);

            RefreshHeavyButton();
        }


        /// <summary>
        /// Hiding the bottom panel also resets the hiding buttons, which may be left mid-animation.
        /// </summary>
        void OnHudBottomPanelIsVisible(bool b)
        {
            _hidingUIHolder.SetActive(b);

            if (!b)
            {
                FixButtonsAnimation();
            }
        }

        /// <summary>
        /// Restores unit scale and white color; each listed object is expected to carry an Image
        /// component.
        /// </summary>
        void FixButtonsAnimation()
        {
            foreach (var hidingButton in _hidingButtons)
            {
                hidingButton.transform.localScale = Vector3.one;
                hidingButton.GetComponent<Image>().color = Color.white;
            }
        }
        #endregion

        #region Private Methods
        void UpdateMoneyCounters()
        {
            _softAmountCurrency.text = jPlayerProfile.PlayerResources.SoftCurrency;
            _hardAmountCurrency.text = jPlayerProfile.PlayerResources.HardCurrency;
            _nanoGemsAmount.text = jPlayerProfile.PlayerResources.NanoGems;
        }

        public void UpdateWarehouseCapacity()
        {
            // Float division gives the fill; for example 30 products in a capacity of 120 fill
            // 0.25 and show "30" and "120".
            _warehouseBar.FillAmount = jPlayerProfile.PlayerResources.ProductsCount / (float)jPlayerProfile.PlayerResources.WarehouseCapacity;
            _warehouseCounter.Value = jPlayerProfile.PlayerResources.ProductsCount.ToString();
            _warehouseCounter.SecondValue = jPlayerProfile.PlayerResources.WarehouseCapacity.ToString();
        }

        /// <summary>
        /// Unlike nano gems, soft and hard currency updates also dispatch the new value so other
        /// listeners can follow the HUD counter.
        /// </summary>
        public void UpdateSoftCurrency()
        {
            _softAmountCurrency.text = jPlayerProfile.PlayerResources.SoftCurrency;
            jSignalOnHudViewSoftCurrencyUpdated.Dispatch(jPlayerProfile.PlayerResources.SoftCurrency);
        }

        public void UpdateHardCurrency()
        {
            _hardAmountCurrency.text = jPlayerProfile.PlayerResources.HardCurrency;
            jSignalOnHudViewHardCurrencyUpdated.Dispatch(jPlayerProfile.PlayerResources.HardCurrency);
        }

        public void UpdateNanoGemsCurrency()
        {
            _nanoGemsAmount.text = jPlayerProfile.PlayerResources.NanoGems;
        }

        public void UpdateCityPopulationCounter()
        {
            _populationAmount.text = jCityPopulation.GetTotalCityPopulation();
        }
        #endregion

        #region UI Events
        /// <summary>
        /// Each panel-opening handler dispatches its show signal, turns road build mode off and
        /// dispatches OnPlayerOpenedPanel, which runs CloseBuildMode to close the road container if
        /// it is open.
        /// </summary>
        public void OnOpenBankButtonClick()
        {
            jSignaSignalShowBankPanel.Dispatch(StartTabType.Hard);
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalOnPlayerOpenedPanel.Dispatch();
        }

        public void OnOpenSoftBankButtonClick()
        {
            jSignaSignalShowBankPanel.Dispatch(StartTabType.Soft);
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalOnPlayerOpenedPanel.Dispatch();
        }

        public void OnOpenNanoGemsBankButtonClick()
        {
            jSignaSignalShowBankPanel.Dispatch(StartTabType.Gems);
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalOnPlayerOpenedPanel.Dispatch();
        }

        public void OnOpenNanoGemsInfoButtonClick()
        {
            jSignalShowGemsInfoPanel.Dispatch();
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalOnPlayerOpenedPanel.Dispatch();
        }

        public void OnSettingButtonClick()
        {
            jSignalShowSettingsPanel.Dispatch();
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalOnPlayerOpenedPanel.Dispatch();
        }

        public void OnShowQuestPanel()
        {
            jSignalShowQuestPanel.Dispatch();
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalOnPlayerOpenedPanel.Dispatch();
        }


        public void OnMailButtonClick()
        {
            jSignalShowNotificationsPanel.Dispatch();
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalOnPlayerOpenedPanel.Dispatch();
        }

        public void OnAchievementsButtonClick()
        {
            jShowAchievementsPanelSignal.Dispatch();
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalOnPlayerOpenedPanel.Dispatch();
        }

        public void OnChatButtonClick()
        {
            jHelpshift.ShowConversation();
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalOnPlayerOpenedPanel.Dispatch();
        }

        public void OnFriendsButtonClick()
        {
            jSignalShowFriendListPanel.Dispatch(null);
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalOnPlayerOpenedPanel.Dispatch();
        }

        public void OnAuctionButtonClick()
        {
            jSignalShowAuctionPanel.Dispatch(true);
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalOnPlayerOpenedPanel.Dispatch();
        }

        /// <summary>
        /// Sends the same signal and argument as OnAuctionButtonClick, without switching off build
        /// mode or announcing a panel.
        /// </summary>
        public void OnHintsButtonClick()
        {
            jSignalShowAuctionPanel.Dispatch(true);
        }

        /// <summary>
        /// Here the panel-opened signal goes out before the warehouse panel is requested, the
        /// reverse of the other handlers.
        /// </summary>
        public void OnWarehouseButtonClick()
        {
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalOnPlayerOpenedPanel.Dispatch();
            jSignalShowWarehousePanel.Dispatch(false);
        }

        /// <summary>
        /// The int from the button event is cast straight to a sector id, so the inspector value
        /// must be a valid sector id.
        /// </summary>
        public void OnBuildButtonClick(int sector)
        {
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalShowBuildingsShopPanel.Dispatch((Id<IBusinessSector>)sector);
            jSignalOnPlayerOpenedPanel.Dispatch();
        }

        /// <summary>
        /// Passes the toggle value through, so turning the toggle on enables build road mode and
        /// turning it off disables it.
        /// </summary>
        public void OnBuildModeToggleChanged(bool value)
        {
            jSignalBuildRoadModeChange.Dispatch(value);
        }

        public void OnHomeButtonClick()
        {
            jGameManager.BackToTheHome();
        }


        /// <summary>
        /// Toggles the road container and cancels any active add or remove mode, so closing the
        /// tools never leaves a pending road action in the construction controller.
        /// </summary>
        public void OnRoadButtonClick()
        {
            IsRoadContainerEnabled = !IsRoadContainerEnabled;
            _roadContainer.SetActive(IsRoadContainerEnabled);

            if (roadRemoveEnabled)
            {
                roadRemoveEnabled = false;
                roadBuildModeEnabled = false;
                jSignalBuildRoadModeChange.Dispatch(false);
                jConstructionController.CancelChangeObject();
            }

            if (roadCreationEnabled)
            {
                roadCreationEnabled = false;
                jConstructionController.CancelChangeObject();
            }

            jManagerUi.HideTopAutoHidePanel();
        }

        /// <summary>
        /// Backing field of IsRoadContainerEnabled.
        /// </summary>
        bool _IsRoadContainerEnabled;
        /// <summary>
        /// True while a road is being placed through the construction controller.
        /// </summary>
        bool roadCreationEnabled;
        /// <summary>
        /// True while road removal mode is on.
        /// </summary>
        bool roadRemoveEnabled;
        /// <summary>
        /// Set with removal mode and cleared with it; HideRoadButtons reads it together with the
        /// other two.
        /// </summary>
        bool roadBuildModeEnabled;


        /// <summary>
        /// Toggles road placement; entering it first drops removal mode so only one road mode is
        /// active.
        /// </summary>
        public void OnBuildRoadButtonClick()
        {
            if (roadRemoveEnabled)
            {
                roadBuildModeEnabled = false;
                roadRemoveEnabled = false;
            }

            roadCreationEnabled = !roadCreationEnabled;
            jSignalBuildRoadModeChange.Dispatch(roadCreationEnabled);

            // Registered after this click's dispatch, so it fires on a later dispatch and clears
            // all three flags when that later dispatch turns build mode off from anywhere.
            jSignalBuildRoadModeChange.AddOnce((b) =>
            {
                if (!b)
                {
                    roadBuildModeEnabled = false;
                    roadRemoveEnabled = false;
                    roadCreationEnabled = false;
                }
            });

            if (roadCreationEnabled)
            {
                // Finds the road prototype among the generator's prototypes and starts placing one
                // in sector 1.
                var mapObjectKeyValuePair = jMapObjectsGenerator.ObjectModelsPrototypes.Find(curr => curr.Value.MapObjectType == MapObjectintTypes.Road);

                jConstructionController.CreateMapObject(mapObjectKeyValuePair.Value.ObjectTypeID, 0, new Id<IBusinessSector>(1));
                SetImageButtonUntoggled(_removeRoadImage);
                SetImageButtonToggled(_addRoadImage);
            }
            else
            {
                jConstructionController.CancelChangeObject();
                SetImageButtonUntoggled(_addRoadImage);
            }

            // The hidden button is hidden while placing and shown again when placing stops.
            _hiddingButtonForRoad.SetActive(!roadCreationEnabled);
        }

        /// <summary>
        /// Toggles road removal; an active placement is cancelled first and its icon reset, so the
        /// two modes never overlap.
        /// </summary>
        public void OnRemoveRoadButtonClick()
        {
            if (roadCreationEnabled)
            {
                roadCreationEnabled = false;
                jConstructionController.CancelChangeObject();
                SetImageButtonUntoggled(_addRoadImage);
            }

            roadRemoveEnabled = !roadRemoveEnabled;
            // roadBuildModeEnabled always follows removal mode here.
            roadBuildModeEnabled = roadRemoveEnabled;
            _hiddingButtonForRoad.SetActive(!roadRemoveEnabled);

            jSignalBuildRoadModeChange.Dispatch(roadRemoveEnabled);
            // Same one-shot reset as in OnBuildRoadButtonClick, so a later off dispatch clears
            // every road flag.
            jSignalBuildRoadModeChange.AddOnce((b) =>
            {
                if (!b)
                {
                    roadBuildModeEnabled = false;
                    roadRemoveEnabled = false;
                    roadCreationEnabled = false;
                }
            });

            if (roadRemoveEnabled)
            {
                SetImageButtonToggled(_removeRoadImage);
            }
            else
            {
                SetImageButtonUntoggled(_removeRoadImage);
            }
        }


        /// <summary>
        /// Acts only when no road mode is active; since it calls the toggling OnRoadButtonClick, it
        /// closes the container when that is open at the call.
        /// </summary>
        public void HideRoadButtons()
        {
            if (!roadCreationEnabled && !roadRemoveEnabled && !roadBuildModeEnabled)
            {
                OnRoadButtonClick();
            }
        }

        public void ShowHappinessTooltip()
        {
            _hudHappinessTooltip.Show();
        }

        public void ShowPopulationPopup()
        {
            _hudPopulationTooltip.Show();
        }

        /// <summary>
        /// The tooltip click is announced before the profile tooltip is shown.
        /// </summary>
        public void ShowProfileTooltip()
        {
            jOnPlayerTooltipClickSignal.Dispatch();
            _hudTooltipProfile.Show();
        }

#endregion
    }
}
