/*
 * Shows the upgrade screen for one map building and turns its next-level model into costs, rewards
 * and an unlock gate. RefreshPanel stores the building and an optional parent panel and fills in
 * the name, description, and either the icon or the power-station capacity. When the generator
 * allows an upgrade, it also derives prices, affordability flags, cost cards, upgrade time, reward
 * badges and the unlock-level gate from the next-level model. OnUpgradeButtonClick reads the flags
 * and prices that the last refresh stored, so a refresh must come before a click. While the panel
 * is shown, it listens for product changes and refreshes again with the stored building and
 * parent.
 */
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Enums;
using Assets.Scripts.Engine.UI.Views.MapObjects;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using Facebook.Unity;
using AllaVex.Engine.UI.Extensions.MapObjects.CityHallTaxes;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.Engine.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.UpgradePanel
{
    /// <summary>
    /// Upgrade view. State is filled by RefreshPanel and consumed by OnUpgradeButtonClick and the
    /// product-change handler.
    /// </summary>
    public class UpgradePanelView : UIPanelView
    {
        /// <summary>
        /// Building icon for the current level. It is hidden for the power station, which shows its
        /// own image and capacity bar instead.
        /// </summary>
        [SerializeField] private TightPackedImage _buildingImage;
        [SerializeField] private Button _buttonUpgrade;
        /// <summary>
        /// Soft-currency upgrade button. SetUpgradeButton keeps this button and _buttonUpgrade
        /// opposite each other, so only one is active.
        /// </summary>
        [SerializeField] private Button _buttonUpgradeSoft;
        [SerializeField] private TextMeshProUGUI _upgradeSoftCost;

        /// <summary>
        /// Holds one ProductCountCard per required product plus one for hard currency. It is
        /// instantiated on the first refresh using _productCountCard as the template.
        /// </summary>
        [SerializeField] private ItemContainer _requirementsContainer;

        [SerializeField] private Sprite _softCurrencyIcon;
        [SerializeField] private Sprite _hardCurrencyIcon;
        [SerializeField] private ProductCountCard _productCountCard;
        [SerializeField] private TextMeshProUGUI _upgradeTimeLabel;
        [SerializeField] private TextMeshProUGUI _buildingNameLabel;
        [SerializeField] private TextMeshProUGUI _buildingDescriptionLabel;
        [SerializeField] private LevelStars _levelStars;

        /// <summary>
        /// Parent of the reward badges. Every reward branch in SetRewards switches it on except the
        /// experience branch.
        /// </summary>
        [SerializeField] private GameObject _rewardLayout;
        [SerializeField] private UpgradeLongTapControl _rewardSpeed;
        [SerializeField] private TextMeshProUGUI _rewardProductionSpeedText;

        [SerializeField] private UpgradeLongTapControl _rewardSlot;
        [SerializeField] private TextMeshProUGUI _rewardSlotsCountText;

        [SerializeField] private UpgradeLongTapControl _rewardCrystal;
        [SerializeField] private Image _rewardCrystalImage;
        /// <summary>
        /// Crystal sprites, chosen by which laboratory crystal chance goes from zero at this level
        /// to above zero at the next.
        /// </summary>
        [SerializeField] private Sprite _redCrystalSprite;
        [SerializeField] private Sprite _blueCrystalSprite;
        [SerializeField] private Sprite _greenCrystalSprite;

        [SerializeField][Tooltip("Награда опытом")] private UpgradeLongTapControl _rewardExperience;
        [SerializeField][Tooltip("Текст награды опытом")] private TextMeshProUGUI _rewardExpText;

        [SerializeField] private UpgradeLongTapControl _rewardIncreaseNanoStorage;
        [SerializeField] private TextMeshProUGUI _rewardIncreaseNanoStorageText;

        [SerializeField] private TextMeshProUGUI _upgradeUnlockLevelText;

        /// <summary>
        /// CheckUpgradeLvl toggles these two containers opposite each other: the unlock message
        /// when the player level is too low, the upgrade controls otherwise.
        /// </summary>
        [SerializeField] private GameObject _unlockGameObjectContainer;
        [SerializeField] private GameObject _upgradeGameObjectContainer;

        /// <summary>
        /// Power-station visuals, shown in place of the building icon, level stars and timer.
        /// </summary>
        [SerializeField] private Image _powerStationImage;
        [SerializeField] private GameObject _powerStationCapacity;
        [SerializeField] private HorizontalProgressBar _powerStationCapacitySlider;
        [SerializeField] private TextMeshProUGUI _powerStationCapacityText;

        [SerializeField] private UpgradeLongTapControl _rewardIncreaseDwellingHouses;
        [SerializeField] private TextMeshProUGUI _rewardIncreaseDwellingHousesText;

        [SerializeField] private UpgradeLongTapControl _rewardIncreaseDwellingHousesWithUpgrades;
        [SerializeField] private TextMeshProUGUI _rewardIncreaseDwellingHousesWithUpgradesText;

        [SerializeField] private GameObject _timeCounter;

        /// <summary>
        /// Building from the last RefreshPanel call. OnProductsStateChanged and the click handler
        /// reuse it.
        /// </summary>
        private IMapBuilding _buildingToUpgrade;
        /// <summary>
        /// Prices split out of the next-level price by RefreshPanel. The click handler passes them
        /// to the shortfall popups.
        /// </summary>
        private Price _productPrice;
        private Price _softPrice;

        /// <summary>
        /// Affordability flags computed by RefreshPanel. A zero soft price or a null product price
        /// counts as enough.
        /// </summary>
        private bool _isProductsEnough;
        private bool _isMoneyEnough;

        /// <summary>
        /// Dependencies filled in through the Inject attribute. They are used only from Show, Hide,
        /// click and refresh paths.
        /// </summary>
        [Inject]
        public IPopupManager jPopupManager { get; set; }

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public IProductsData jProductsData { get; set; }

        [Inject]
        public IMapObjectsGenerator jMapObjectsGenerator { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public IDebug jDebug { get; set; }

        [Inject]
        public IBuildingsIconsManager jBuildingsIconsManager { get; set; }

        /// <summary>
        /// Dispatched with true every time the panel hides.
        /// </summary>
        [Inject]
        public SingalSetActiveBuildingStatesAttentionView jSingalSetActiveBuildingStatesAttentionView { get; set; }

        [Inject]
        public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }

        [Inject]
        public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }

        [Inject]
        public IBuildingsUnlockData jBuildingsUnlockData { get; set; }

        /// <summary>
        /// Subscribed only between Show and Hide; each change triggers a full refresh.
        /// </summary>
        [Inject]
        public SignalOnProductsStateChanged jSignalOnProductsStateChanged { get; set; }

        /// <summary>
        /// Optional panel closed together with this one after an upgrade or a cancelled or accepted
        /// shortfall popup. It is null when the panel was opened through Initialize.
        /// </summary>
        private UIPanelView _parentPanel;

        public Button ButtonUpgrade
        {
            get
            {
                return _buttonUpgrade;
            }
        }

        /// <summary>
        /// Last computed product flag. Accepting the not-enough-resources popup also sets it to
        /// true before the retry.
        /// </summary>
        public bool IsProducsEnough
        {
            get
            {
                return _isProductsEnough;
            }
        }

        /// <summary>
        /// Refreshes only when parameters is an IMapBuilding. Any other value leaves the panel
        /// unfilled. A null parent is passed, so a later click closes only this panel.
        /// </summary>
        public override void Initialize(object parameters)
        {
            base.Initialize(parameters);
            var mapBuilding = parameters as IMapBuilding;
            if (mapBuilding != null)
            {
                RefreshPanel(mapBuilding, null);
            }
        }

        public override void Show()
        {
            base.Show();
            // Removing before adding keeps a single subscription even if Show runs twice without a
            // Hide between.
            jSignalOnProductsStateChanged.RemoveListener(OnProductsStateChanged);
            jSignalOnProductsStateChanged.AddListener(OnProductsStateChanged);
        }

        public override void Hide()
        {
            if (jSingalSetActiveBuildingStatesAttentionView != null)
            {
                // The signal is raised before unsubscribing and before the base hide.
                jSingalSetActiveBuildingStatesAttentionView.Dispatch(true);
            }

            jSignalOnProductsStateChanged.RemoveListener(OnProductsStateChanged);
            base.Hide();
        }

        /// <summary>
        /// The product dictionary is ignored; the panel rebuilds everything from the stored
        /// building and parent.
        /// </summary>
        void OnProductsStateChanged(Dictionary<Id<Product>, int> products)
        {
            RefreshPanel(_buildingToUpgrade, _parentPanel);
        }

        /// <summary>
        /// Checks run in a fixed order: money first, then products, then the upgrade itself. A
        /// shortfall opens a popup and returns without upgrading.
        /// </summary>
        public void OnUpgradeButtonClick()
        {
            if (!_isMoneyEnough)
            {
                // The popup receives the missing amount. For example, a soft price of 500 with 320
                // owned sends 180.
                jPopupManager.Show
                    (new NotEnoughMoneyPopupSettings(PriceType.OnlySoft, _softPrice.SoftPrice - jPlayerProfile.PlayerResources.SoftCurrency),
                    (success) =>
                    {
                        if (success == PopupResult.Ok)
                        {
                            // Accepting the money popup closes the parent, if any, and then this
                            // panel.
                            if (_parentPanel != null)
                            {
                                _parentPanel.Hide();
                            }

                            Hide();
                        }
                    });

                return;
            }

            if (!_isProductsEnough)
            {
                jPopupManager.Show
                    (new NotEnoughResourcesPopupSettings(_productPrice),
                    (success) =>
                    {
                        switch (success)
                        {
                            // Accepting the resources popup marks products as enough and re-enters
                            // the method. The money check runs again, then the upgrade proceeds.
                            // The flag stays true until the next refresh.
                            case PopupResult.Ok:
                                _isProductsEnough = true;
                                OnUpgradeButtonClick();
                                break;
                            // Cancel closes both panels without upgrading.
                            case PopupResult.Cancel:
                                if (_parentPanel != null)
                                {
                                    _parentPanel.Hide();
                                }

                                Hide();
                                break;

                            // Hide leaves this panel open and does nothing else.
                            case PopupResult.Hide:

                                break;
                        }
                    });

                return;
            }

            // For the city hall, taxes are collected through the parent first, but only when that
            // parent is the taxes view.
            if (_buildingToUpgrade.MapObjectType == MapObjectintTypes.CityHall)
            {
                var cityHallTaxesView = _parentPanel as CityHallTaxesView;
                if (cityHallTaxesView != null)
                {
                    cityHallTaxesView.OnCollectButtonClick();
                }
            }

            // Buildings in the global sector are upgraded on the city's global map. Every other
            // sector's map is looked up by its sector id.
            if (_buildingToUpgrade.SectorId == BusinessSectorExtensions.GetBusinessSectorId(BusinessSectorsTypes.Global))
            {
                jGameManager.CurrentUserCity.GlobalCityMap.UpgradeObject(_buildingToUpgrade.MapID);
            }
            else
            {
                jGameManager.GetMap(_buildingToUpgrade.SectorId).UpgradeObject(_buildingToUpgrade.MapID, false);
            }

            // After the upgrade, the parent is closed before this panel.
            if (_parentPanel != null)
            {
                _parentPanel.Hide();
            }

            Hide();
        }

        /// <summary>
        /// Rebuilds the whole panel for a building and remembers both arguments for later
        /// product-change refreshes and clicks.
        /// </summary>
        public void RefreshPanel(IMapBuilding buildingToUpgrade, UIPanelView parentPanel)
        {
            _buildingToUpgrade = buildingToUpgrade;
            _parentPanel = parentPanel;

            // The container is built once. Clearing removes the cards from the previous refresh,
            // so product changes do not pile up duplicate cost cards.
            if (!_requirementsContainer.IsInstantiateed)
            {
                _requirementsContainer.InstaniteContainer(_productCountCard, 0);
            }

            _requirementsContainer.ClearCurrentItems();

            // The power station shows a level-numbered title, a fixed description and the city's
            // power usage instead of an icon, stars and timer.
            if (_buildingToUpgrade.MapObjectType == MapObjectintTypes.PowerStation)
            {
                // The title uses Level + 1, so a station at level 2 reads as level 3.
                _buildingNameLabel.text = string.Format(Singleton<LocalizationMLS>.Instance.GetText("UPGRADE_PANEL_BUILDING_NAME_WITH_LEVEL", false), _buildingToUpgrade.Name.ToUpper(), _buildingToUpgrade.Level + 1);
                _buildingDescriptionLabel.text = Singleton<LocalizationMLS>.Instance.GetText("UPGRADE_PANEL_POWER_STATION_DSCR", false);

                var powerStation = jGameManager.CurrentUserCity.GlobalCityMap.PowerStation;
                // The 1f factor keeps the division in floating point. For example, 30 used of 120
                // fills 0.25 of the bar, and the label reads 30/120.
                _powerStationCapacitySlider.FillAmount = 1f * powerStation.UsedPower / powerStation.MaxCount;
                _powerStationCapacityText.text = $"{powerStation.UsedPower}/{powerStation.MaxCount}";

                _powerStationImage.gameObject.SetActive(true);
                _powerStationCapacity.SetActive(true);
                _buildingImage.gameObject.SetActive(false);
                _levelStars.gameObject.SetActive(false);
                _timeCounter.SetActive(false);
            }
            else
            {
                _buildingNameLabel.text = _buildingToUpgrade.Name.ToUpper();
                _buildingDescriptionLabel.text = _buildingToUpgrade.Description;
                _buildingImage.Image = jBuildingsIconsManager.GetBuildingSprite(_buildingToUpgrade.ObjectTypeID, _buildingToUpgrade.Level);
                // Stars show the current level against the generator's maximum for this building.
                _levelStars.Init(_buildingToUpgrade.Level, jMapObjectsGenerator.GetMaxLevel(_buildingToUpgrade));

                _powerStationImage.gameObject.SetActive(false);
                _powerStationCapacity.SetActive(false);
                _buildingImage.gameObject.SetActive(true);
                _levelStars.gameObject.SetActive(true);
                _timeCounter.SetActive(true);
            }

            // When no upgrade is allowed, the refresh stops here. Prices, flags, buttons, rewards
            // and the unlock gate are not recalculated, and the cards were already cleared above.
            if (!jMapObjectsGenerator.IsCanUpgrade(_buildingToUpgrade))
            {
                return;
            }

            // The next-level model is looked up by type and Level + 1. Anything that is not an
            // IMapBuilding falls through to the error log below.
            var modelNextLevelBuilding = jMapObjectsGenerator.GetMapObjectModel(_buildingToUpgrade.ObjectTypeID, _buildingToUpgrade.Level + 1) as IMapBuilding;

            if (modelNextLevelBuilding != null)
            {
                // A separate soft-only price is built so the affordability check and the money
                // popup consider soft currency alone.
                if (modelNextLevelBuilding.Price.SoftPrice > 0)
                {
                    _softPrice = new Price() { PriceType = PriceType.OnlySoft, SoftPrice = modelNextLevelBuilding.Price.SoftPrice };
                    _isMoneyEnough = jPlayerProfile.PlayerResources.IsEnoughtForBuy(_softPrice);
                }
                else
                {
                    _isMoneyEnough = true;
                }

                if (modelNextLevelBuilding.Price.ProductsPrice != null)
                {
                    // A separate resources-only price is built for the same reason, for the
                    // product check and the resources popup.
                    _productPrice = new Price() { PriceType = PriceType.OnlyResources, ProductsPrice = modelNextLevelBuilding.Price.ProductsPrice };
                    _isProductsEnough = jPlayerProfile.PlayerResources.IsEnoughtForBuy(_productPrice);
                }
                else
                {
                    _isProductsEnough = true;
                }

                // BuildMaxTime is treated as seconds and shown as hours, minutes and seconds.
                _upgradeTimeLabel.text = UiUtilities.GetFormattedTimeFromSeconds_H_M_S(modelNextLevelBuilding.BuildMaxTime);

                // The cost cards, button choice, reward badges and unlock gate all read the same
                // next-level model.
                SetRewardItemsForUpgrade(modelNextLevelBuilding);
                SetUpgradeButton(modelNextLevelBuilding);
                SetRewards(_buildingToUpgrade, modelNextLevelBuilding);
                CheckUpgradeLvl(modelNextLevelBuilding);
            }
            else
            {
                jDebug.LogError("Next level model is missing, seems building is already on high level", false);
            }
        }

        private void SetUpgradeButton(IMapObject nextLevelModel)
        {
            // Callers pass the next-level IMapBuilding, so the cast is expected to succeed.
            var mapBuildingModel = nextLevelModel as IMapBuilding;
            // The soft button, showing its cost, is used only when the price needs soft currency
            // and the amount is non-zero. Otherwise the plain upgrade button is shown.
            if (mapBuildingModel.Price.IsNeedSoft && mapBuildingModel.Price.SoftPrice != 0)
            {
                _buttonUpgradeSoft.gameObject.SetActive(true);
                _buttonUpgrade.gameObject.SetActive(false);

                _upgradeSoftCost.text = mapBuildingModel.Price.SoftPrice.ToString();
            }
            else
            {
                _buttonUpgradeSoft.gameObject.SetActive(false);
                _buttonUpgrade.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Builds the cost list: one card per required product showing owned against required, then
        /// one hard-currency card. Soft cost is not a card; it appears on the soft button.
        /// </summary>
        private void SetRewardItemsForUpgrade(IMapObject nextLevelModel)
        {
            var nextLevelMapBuilding = nextLevelModel as IMapBuilding;
            if (nextLevelMapBuilding.Price.IsNeedProducts && nextLevelMapBuilding.Price.ProductsPrice != null)
            {
                foreach (var product in nextLevelMapBuilding.Price.ProductsPrice)
                {
                    // The owned count is read at refresh time. Product-change refreshes keep it
                    // current while the panel is shown.
                    var currentHave = jPlayerProfile.PlayerResources.GetProductCount(product.Key);
                    var productCount = (ProductCountCard)_requirementsContainer.AddItem();
                    productCount.Initialize(jProductsData.GetProduct(product.Key), jProductTextureContainer.GetProductSprite(product.Key), true, currentHave, product.Value);

                    AddListenersForTooltips(productCount);
                }
            }

            if (nextLevelMapBuilding.Price.IsNeedHard && nextLevelMapBuilding.Price.HardPrice != 0)
            {
                var productCount = (ProductCountCard)_requirementsContainer.AddItem();
                // The hard-currency card uses the serialized icon and the hard tooltip type
                // instead of product data.
                productCount.Initialize(_hardCurrencyIcon, true, jPlayerProfile.PlayerResources.HardCurrency, nextLevelMapBuilding.Price.HardPrice, TooltipProductType.Hard);
                AddListenersForTooltips(productCount);
            }
        }

        private void AddListenersForTooltips (ProductCountCard rewardItem)
        {
            // Remove-then-add keeps one handler per card even if the same card is subscribed
            // again.
            rewardItem.SignalOnSelected.RemoveListener(OnTooltipSelectSignal);
            rewardItem.SignalOnSelected.AddListener(OnTooltipSelectSignal);

            rewardItem.SignalOnHideTooltip.RemoveListener(OnTooltipHideSignal);
            rewardItem.SignalOnHideTooltip.AddListener(OnTooltipHideSignal);
        }

        private void OnTooltipSelectSignal(TooltipData tooltipData)
        {
            // Only product-item tooltips get a go-to action, which hides this panel. Other tooltip
            // types are forwarded unchanged.
            switch (tooltipData.Type)
            {
                case TooltipType.ProductItems:
                    tooltipData.OnGoToClickAction = Hide;
                    break;
            }

            jSignalOnNeedToShowTooltip.Dispatch(tooltipData);
        }

        private void OnTooltipHideSignal()
        {
            // Forwards the card's hide request to the shared tooltip signal.
            jSignalOnNeedToHideTooltip.Dispatch();
        }

        /// <summary>
        /// Разблокировка доступных уровней
        /// Отображение текста, который указывает, когда разблокируется следующий уровень
        /// </summary>
        private void CheckUpgradeLvl(IMapObject nextLevelModel)
        {
            // Unlock data is keyed by the next level's type and level. An empty condition list
            // means the upgrade is available right away.
            var upgradeData = jBuildingsUnlockData.GetUnlockData(nextLevelModel.ObjectTypeID, nextLevelModel.Level);

            if (upgradeData.UnlockConditions.Count == 0)
            {
                _unlockGameObjectContainer.SetActive(false);
                _upgradeGameObjectContainer.SetActive(true);
                return;
            }

            // Only user-level conditions affect the containers. Each one overwrites them, so the
            // last such condition decides. If none are present, the containers keep their previous
            // state.
            foreach (var condition in upgradeData.UnlockConditions)
            {
                if (condition.ConditionType == ConditionTypes.UserLevelAchived)
                {
                    var userLevelAchived = (UserLevelAchivedCondition)condition;
                    // The +1 appears on both sides, so the upgrade unlocks when the player level
                    // reaches UserLevelToAchive. For example, a required 5 with a player at 4
                    // shows the locked label followed by 6.
                    if (userLevelAchived.UserLevelToAchive + 1 <= (jPlayerProfile.CurrentLevelData.CurrentLevel + 1))
                    {
                        _unlockGameObjectContainer.SetActive(false);
                        _upgradeGameObjectContainer.SetActive(true);
                    }
                    else
                    {
                        _unlockGameObjectContainer.SetActive(true);
                        _upgradeGameObjectContainer.SetActive(false);
                        _upgradeUnlockLevelText.text = $"{Singleton<LocalizationMLS>.Instance.GetText("BUILDINGSHOP_ITEM_LABEL_UNLOCKS_AT_LVL", true)} {userLevelAchived.UserLevelToAchive + 1}".ToUpper();
                    }
                }
            }
        }

        private void SetRewards(IMapBuilding currentLevelModel, IMapBuilding nextLevelModel)
        {
            // Everything is hidden first, so badges from a previous building or level do not
            // linger. Each branch below re-enables only what applies.
            _rewardLayout.SetActive(false);

            _rewardSpeed.gameObject.SetActive(false);
            _rewardSlot.gameObject.SetActive(false);
            _rewardCrystal.gameObject.SetActive(false);
            _rewardExperience.gameObject.SetActive(false);
            _rewardIncreaseNanoStorage.gameObject.SetActive(false);
            _rewardIncreaseDwellingHouses.gameObject.SetActive(false);
            _rewardIncreaseDwellingHousesWithUpgrades.gameObject.SetActive(false);

            if (currentLevelModel is ILaboratory && nextLevelModel is ILaboratory)
            {
                var laboratoryModel = (ILaboratory)currentLevelModel;
                var nextLaboratoryModel = (ILaboratory)nextLevelModel;

                // The speed badge appears only when the next level builds faster. For example, 200
                // to 150 gives 100 - 150 * 100 / 200 = 25, shown as 25%.
                double currentBuildtime = laboratoryModel.CurrentBuildTime;
                double nextBuildtime = nextLaboratoryModel.CurrentBuildTime;

                if (currentBuildtime > nextBuildtime)
                {
                    var progress = (float)(100 - nextBuildtime * 100f / currentBuildtime);
                    if (!_rewardLayout.activeInHierarchy)
                    {
                        _rewardLayout.SetActive(true);
                    }

                    _rewardSpeed.gameObject.SetActive(true);
                    _rewardProductionSpeedText.text = $"{Mathf.RoundToInt(progress)}%";
                }

                // The else-if chain shows at most one crystal, checked in the order blue, red,
                // green, for the first color whose chance goes from zero to positive.
                if (laboratoryModel.ChanceBlue == 0 && nextLaboratoryModel.ChanceBlue > 0)
                {
                    if (!_rewardLayout.activeInHierarchy)
                    {
                        _rewardLayout.SetActive(true);
                    }

                    _rewardCrystal.gameObject.SetActive(true);
                    _rewardCrystalImage.sprite = _blueCrystalSprite;

                }
                else if (laboratoryModel.ChanceRed == 0 && nextLaboratoryModel.ChanceRed > 0)
                {
                    if (!_rewardLayout.activeInHierarchy)
                    {
                        _rewardLayout.SetActive(true);
                    }

                    _rewardCrystal.gameObject.SetActive(true);
                    _rewardCrystalImage.sprite = _redCrystalSprite;

                }
                else if (laboratoryModel.ChanceGreen == 0 && nextLaboratoryModel.ChanceGreen > 0)
                {
                    if (!_rewardLayout.activeInHierarchy)
                    {
                        _rewardLayout.SetActive(true);
                    }

                    _rewardCrystal.gameObject.SetActive(true);
                    _rewardCrystalImage.sprite = _greenCrystalSprite;

                }
            }

            // Any positive experience grant is shown as a plain number.
            if (nextLevelModel.UserExpForConstract > 0)
            {
                _rewardExperience.gameObject.SetActive(true);

                _rewardExpText.text = $"{nextLevelModel.UserExpForConstract}";
            }

            if (currentLevelModel is IProductionBuilding && nextLevelModel is IProductionBuilding)
            {
                var productionBuilding = (IProductionBuilding)currentLevelModel;
                var nextProductionBuilding = (IProductionBuilding)nextLevelModel;

                // Only the first producible good is compared, and both lists must be non-empty.
                // For example, 60 to 45 seconds gives 25%. This overwrites the laboratory speed
                // text if both branches apply.
                if (productionBuilding.AvaliableProducingGoods.Count > 0 && nextProductionBuilding.AvaliableProducingGoods.Count > 0)
                {
                    float currentProducingTime = productionBuilding.AvaliableProducingGoods[0].ProducingTime;
                    float nextProducingTime = nextProductionBuilding.AvaliableProducingGoods[0].ProducingTime;

                    if (currentProducingTime > nextProducingTime)
                    {
                        var progress = 100 - nextProducingTime * 100f / currentProducingTime;

                        if (!_rewardLayout.activeInHierarchy)
                        {
                            _rewardLayout.SetActive(true);
                        }

                        _rewardSpeed.gameObject.SetActive(true);
                        _rewardProductionSpeedText.text = $"{Mathf.RoundToInt(progress)}%";
                    }
                }

                // Extra slots are the plain difference, for example 3 to 4 gives 1, inserted into
                // the localized label.
                if (nextProductionBuilding.MaximalSlotsCount > productionBuilding.MaximalSlotsCount)
                {
                    var slotsCount = nextProductionBuilding.MaximalSlotsCount - productionBuilding.MaximalSlotsCount;

                    if (!_rewardLayout.activeInHierarchy)
                    {
                        _rewardLayout.SetActive(true);
                    }

                    _rewardSlot.gameObject.SetActive(true);
                    _rewardSlotsCountText.text = string.Format(Singleton<LocalizationMLS>.Instance.GetText("UPGRADE_REWARD_NEW_SLOT_LABEL", false), slotsCount);
                }
            }

            if (currentLevelModel is ICityHall && nextLevelModel is ICityHall)
            {
                var cityHallModel = (ICityHall)currentLevelModel;
                var nextCityHallModel = (ICityHall)nextLevelModel;

                // Both city hall badges appear only when the coin pool grows. For example, a pool
                // of 1000 to 1500 shows +500, alongside the dwelling-limit difference.
                if (nextCityHallModel.MaxCoinsPool > cityHallModel.MaxCoinsPool)
                {
                    if (!_rewardLayout.activeInHierarchy)
                    {
                        _rewardLayout.SetActive(true);
                    }


                    _rewardIncreaseNanoStorageText.text = string.Format($"+{nextCityHallModel.MaxCoinsPool - cityHallModel.MaxCoinsPool}");
                    _rewardIncreaseNanoStorage.gameObject.SetActive(true);


                    _rewardIncreaseDwellingHousesWithUpgradesText.text = string.Format($"+{nextCityHallModel.LimitDwelling - cityHallModel.LimitDwelling}");
                    _rewardIncreaseDwellingHousesWithUpgrades.gameObject.SetActive(true);
                }
            }

            var powerStationModel = currentLevelModel as IPowerStationMapObject;
            var nextPowerStationModel = nextLevelModel as IPowerStationMapObject;
            // Both models must be power stations.
            if (powerStationModel != null && nextPowerStationModel != null)
            {
                // A capacity gain is shown through the dwelling-houses badge. For example,
                // MaxCount 100 to 150 shows +50.
                if (nextPowerStationModel.MaxCount > powerStationModel.MaxCount)
                {
                    if (!_rewardLayout.activeInHierarchy)
                    {
                        _rewardLayout.SetActive(true);
                    }
                    _rewardIncreaseDwellingHousesText.text = $"+{(nextPowerStationModel.MaxCount - powerStationModel.MaxCount).ToString()}";
                    _rewardIncreaseDwellingHouses.gameObject.SetActive(true);
                }
            }
        }
    }
}
