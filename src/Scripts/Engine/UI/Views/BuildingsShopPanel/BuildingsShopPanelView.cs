/*
 * Drives the building shop panel: it lists the base-level buildings of the chosen business sector
 * under category tabs and lets the player pick, inspect and buy one. Showing the panel resolves
 * the matching SectorDependencies entry, counts new buildings per tab once the hard tutorial is
 * done, then either rebuilds or refreshes the BuildingItem list from unlock conditions, city
 * counts and per-level limits. Selecting an item opens a properties tooltip, its info button opens
 * a products panel placed next to it, and buying either starts construction and closes the panel
 * or opens a shortfall popup. _currentSectorDependecy must be resolved by UpdateSectorDependecies
 * before the list or the counts are built, because both read it without a null check, and
 * _isNeedRecriateList decides between a rebuild and a refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.UI.Views.Bank;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.Engine.UI.Extensions.BuildingsShopPanel;
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.City.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
    /// <summary>
    /// Scroll state set by ScrollTo is held until the show effect ends, and all scroll state is
    /// reset when the hide effect ends.
    /// </summary>
    public class BuildingsShopPanelView : UIPanelView
    {
        #region property

        /// <summary>
        /// Зависимости от сектора(основаня категоря отображения)
        /// </summary>
        [Serializable]
        public class SectorDependencies
        {
            /// <summary>
            /// Compared with the sector name parsed as this enum in UpdateSectorDependecies, so
            /// each configured entry applies to one sector.
            /// </summary>
            public BusinessSectorsTypes SectorType;
            /// <summary>
            /// May be left null. PostConstruct and UpdateSectorDependecies skip such entries.
            /// </summary>
            public BuildingsFilter CategoriesFilter;

            /// <summary>
            /// Shows or hides each category toggle of this sector except the one matching
            /// excludedCategory. With the default None, every toggle changes.
            /// </summary>
            public void SetActiveFilters(bool newState, BuildingsCategories excludedCategory = BuildingsCategories.None)
            {
                foreach (var filter in CategoriesFilter.Filters)
                {
                    if (excludedCategory == BuildingsCategories.None || excludedCategory != filter.BuildingsCategory)
                    {
                        filter.Toggle.gameObject.SetActive(newState);
                    }
                }
            }
        }

        /// <summary>
        /// Configured per sector. Only the entry whose SectorType matches the chosen sector keeps
        /// its category filter visible.
        /// </summary>
        public List<SectorDependencies> SectorDependencieses;

        /// <summary>
        /// Logic panel
        /// </summary>

        public ItemContainer BuildingsContainer;

        private CacheMonobehavior _cacheMonobehavior;

        /// <summary>
        /// Created on first access around BuildingsContainer. ScrollTo walks its cached transform's
        /// children to find an item's position.
        /// </summary>
        public CacheMonobehavior CacheMonobehaviorContainer => _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(BuildingsContainer));

        [Inject]
        public IHardTutorial jHardTutorial { get; set; }

        [Inject]
        public IHintsSystem jHintsSystem { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public IProductsData jProductsData { get; set; }

        [Inject]
        public IInputController jInputController { get; set; }

        [Inject]
        public IBusinessSectorsData SectorsData { get; set; }

        [Inject]
        public IMapObjectsGenerator MapObjectsGenerator { get; set; }

        [Inject]
        public IBuildingsUnlockData jBuildingsUnlockData { get; set; }

        [Inject]
        public IBuildingsForPlayerLevelCount jBuildingsForPlayerLevelCount { get; set; }

        [Inject]
        public IConstructionController ConstructionController { get; set; }

        [Inject]
        public IMapObjectsData jMapObjectsData { get; set; }

        [Inject]
        public INewShopBuildItem jNewShopBuildItem { get; set; }

        [Inject]
        public ICamera jCamera { get; set; }

        [Inject]
        public OnHudBottomPanelIsVisibleSignal jOnHudBottomPanelIsVisibleSignal { get; set; }

        [Inject]
        public SignalOnUIAction jSignalOnUIAction { get; set; }

        [Inject]
        public IPopupManager jPopupManager { get; set; }

        [Inject]
        public SignalShowBankPanel jSignalShowBankPanel { get; set; }

        [Inject]
        public SignalOnNotEnoughPowerItemSelected jSignalOnNotEnoughPowerItemSelected { get; set; }

        [Inject]
        public IBuildingsIconsManager BuildingsIconsManager { get; set; }


        /// <summary>
        /// Speed that the arrow buttons give the ScrollRect. Its sign sets the direction in
        /// LeftArrowClick and RightArrowClick.
        /// </summary>
        [SerializeField]
        private float _scrollVelocityByButton = 1500f;

        [SerializeField]
        private BuildingItem _buildingItemPrefab;

        [SerializeField]
        private Button _leftArrow;

        [SerializeField]
        private Button _rightArrow;

        [SerializeField]
        private HorizontalLayoutGroup _layoutGroup;

        /// <summary>
        /// Its preferredWidth is taken as the width of one item when ScrollTo converts an item
        /// index to a scroll position.
        /// </summary>
        [SerializeField]
        private LayoutElement _itemPrefabLayoutElement;

        [SerializeField]
        private ScrollRect _scroll;

        [SerializeField]
        private UnityEngine.UI.Extensions.ScrollSnap _scrollSnap;

        [SerializeField]
        private BuildingPropertiesTooltip _buildingPropertiesTooltip;

        [SerializeField]
        private TextCounterEffect _userMoney;

        [SerializeField]
        private TextCounterEffect _userPrem;

        [SerializeField]
        private ShopSectorsFilter _shopSectorsFilter;

        [SerializeField]
        private ProductsContainer _producingProductsContainer;

        [Tooltip("Нижний уголок панели с продакшн продуктами")]
        [SerializeField]
        private GameObject _bottomCorner;

        [Tooltip("Нижний левый уголок панели с продакшн продуктами")]
        [SerializeField]
        private GameObject _bottomCornerLeft;

        [Tooltip("Сдвиг панели информации о производимых продуктах из-за учета уголка внизу")]
        [SerializeField]
        private int _productsPanelCornerOffset;

        [Tooltip("Минимальное значение положения по x панели с продуктами")]
        [SerializeField]
        private int _productsPanelMinXOffset;

        /// <summary>
        /// Whether horizontal dragging is enabled once the show effect ends. ScrollTo sets it, and
        /// HideEffectEnded restores it to true.
        /// </summary>
        private bool _isScrollActive = true;


        /// <summary>
        /// When true, UpdateBuildingsList destroys and recreates every item; otherwise it only
        /// refreshes the existing ones. UpdateSectorDependecies overwrites it each time it finds
        /// the matching sector, so a value set beforehand lasts only until the next UpdatePanel,
        /// unless UpdateBuildingsList is called directly as OnChangeMapObjectsFilter does.
        /// </summary>
        private bool _isNeedRecriateList = true;

        /// <summary>
        /// Threshold for the arrows and for dragging. With 3 items both stay disabled; with 4 they
        /// become usable.
        /// </summary>
        private int _itemsPerPage = 3;

        /// <summary>
        /// Null until UpdateSectorDependecies first finds the entry for the chosen sector.
        /// </summary>
        private BuildingsShopPanelView.SectorDependencies _currentSectorDependecy;

        /// <summary>
        /// Normalized horizontal position computed by ScrollTo. Show and ShowEffectEnded apply it,
        /// and HideEffectEnded resets it to 0.
        /// </summary>
        private float _focusedPosition;


        /// <summary>
        /// Starts as sector id 1. SetSector and the sector tab handler replace it.
        /// </summary>
        private Id<IBusinessSector> _currentChosenBusinesSector = new Id<IBusinessSector>(1);

        #endregion

        #region logic
        protected override void Awake()
        {
            base.Awake();

            // Dragging stays off until ShowEffectEnded or CheckScrollState enables it.
            _scroll.horizontal = false;
            _scroll.normalizedPosition = Vector2.zero;
            // With position 0 the left arrow is disabled. The right arrow is enabled only if the
            // container already holds more than three items.
            OnScrollItemChanged(Vector2.zero);
            // Clears the selection of the item whose tooltip was closed, so the item and tooltip
            // stay in step.
            _buildingPropertiesTooltip.OnHide.AddListener(OnTooltipClosed);
        }

        [PostConstruct]
        public void PostConstruct()
        {
            // Runs after injection. The sector tabs and every sector's category filter are wired
            // once here, so later handlers must ignore filters of inactive sectors.
            _shopSectorsFilter.SignalOnFilterChanged.AddListener(OnSectorFilterChanged);

            foreach (SectorDependencies sectorDependencies in SectorDependencieses)
            {
                // Sectors without a category filter get no tab handling.
                if (sectorDependencies.CategoriesFilter != null)
                {
                    sectorDependencies.CategoriesFilter.SignalOnFilterChanged.AddListener(OnChangeMapObjectsFilter);
                }
            }
        }

        private void OnSectorFilterChanged(ShopSectorsFilter shopSectorsFilter)
        {
            // The numeric value of the selected tab becomes the sector id. SetSector casts the
            // other way, so the tab enum values and the sector ids must match.
            _currentChosenBusinesSector = new Id<IBusinessSector>((int)shopSectorsFilter.CurrentSelectedCategory);
            _scrollSnap.ChangePage(0); // Our ScrollSnap starts from 0 by default.
            // The camera is moved before the list is rebuilt for the new sector.
            FocusOnSector();
            UpdatePanel();
        }

        /// <summary>
        /// Приближает камеру
        /// </summary>
        private void FocusOnSector()
        {
            // During the hard tutorial the camera is left where it is.
            if (!jHardTutorial.IsTutorialCompleted)
            {
                return;
            }
            var zoom = jCamera.CurrentZoom;
            // The target zoom sits 40% of the way from MinZoom to MaxZoom. With 10 and 60 that
            // gives 10 + 0.4 × 50 = 30; the CurrentZoom read just before is replaced.
            zoom = Mathf.Lerp(jCamera.MinZoom, jCamera.MaxZoom, 0.4f);

            CityMapView mapView = jGameManager.GetMapView(_currentChosenBusinesSector);
            Id<IBusinessSector> currentSectorByCameraPosition = GetCurrentSectorByCameraPosition();
            // If the ground at the screen centre already belongs to the chosen sector's map, the
            // camera does not move.
            if (currentSectorByCameraPosition != null &&
                currentSectorByCameraPosition == mapView.SectorID)
            {
                return;
            }
            // The target is the map view's world x and z plus the average position of the
            // buildings in its model, so the camera frames that sector's existing buildings.
            jCamera.ZoomTo(new Vector2F(mapView.transform.position.x, mapView.transform.position.z) + mapView.CityMapModel.GetAverageBuildingsPosition(), CameraSwipeMode.Fly, zoom, 4f, true);
        }

        /// <summary>
        /// Turns on exactly the toggle of the given category and turns off the rest. It then
        /// rebuilds the list through OnChangeMapObjectsFilter. Before any sector is resolved, only
        /// the products panel is hidden.
        /// </summary>
        public void ActivateTab(BuildingsCategories tab)
        {
            if (_currentSectorDependecy != null)
            {
                foreach (BuildingsFilter.Filter filter in _currentSectorDependecy.CategoriesFilter.Filters)
                {
                    if (filter.BuildingsCategory == tab)
                    {
                        filter.Toggle.isOn = true;
                    }
                    else
                    {
                        filter.Toggle.isOn = false;
                    }
                }
                OnChangeMapObjectsFilter(_currentSectorDependecy.CategoriesFilter);
            }
            _producingProductsContainer.gameObject.SetActive(false);
        }

        private void OnChangeMapObjectsFilter(BuildingsFilter filter)
        {
            // Every sector's filter is subscribed, so signals from filters of other sectors are
            // ignored here.
            if (_currentSectorDependecy != null && _currentSectorDependecy.CategoriesFilter == filter)
            {
                // A tab change always rebuilds the list, because the set of buildings shown
                // differs.
                _isNeedRecriateList = true;
                UpdateBuildingsList();
                // The view returns to the first item and first page, the arrows are re-evaluated
                // at that position, and any open tooltip is closed, since it may describe a
                // building that is no longer listed.
                _scroll.normalizedPosition = Vector2.zero;
                _scrollSnap.ChangePage(0);
                OnScrollItemChanged(Vector2.zero);
                _buildingPropertiesTooltip.Hide();
            }
            _producingProductsContainer.gameObject.SetActive(false);
        }

        private void CheckScrollState()
        {
            // Only the item count is checked here. OnScrollItemChanged also takes the current
            // position into account.
            _leftArrow.interactable = BuildingsContainer.CurrentItems.Count > _itemsPerPage;
            _rightArrow.interactable = BuildingsContainer.CurrentItems.Count > _itemsPerPage;

            _scroll.horizontal = BuildingsContainer.CurrentItems.Count > _itemsPerPage;
        }

        private Id<IBusinessSector> GetCurrentSectorByCameraPosition()
        {
            // The mask holds only the bit of the "Ground" layer, so the ray ignores buildings and
            // other objects.
            int mask = 1 << LayerMask.NameToLayer("Ground");
            // The ray is cast through the viewport centre (0.5, 0.5), the point the camera is
            // looking at.
            RaycastHit hitInfo = InputTools.RaycastScene(Camera.main.ViewportToScreenPoint(new Vector3(0.5f, 0.5f, 0.0f)), mask);
            var map = jGameManager.GetMap(hitInfo.point);
            // Null means the centre of the view is over no city map. FocusOnSector then always
            // moves the camera.
            if (map == null)
            {
                return null;
            }
            return map.BusinessSectorId;
        }

        public void SetSector(Id<IBusinessSector> sectorID)
        {
            // The id is cast to the tab enum, the reverse of the cast in OnSectorFilterChanged.
            _shopSectorsFilter.CurrentSelectedCategory = (SectorsFilterType)sectorID.Value;
            _currentChosenBusinesSector = sectorID;
        }

        /// <summary>
        /// Открывает панель с указанной категорией
        /// </summary>
        /// <param name="sectorID"></param>
        public void Show(Id<IBusinessSector> sectorID)
        {
            // The sector must be set before the show effect ends, because ShowEffectEnded builds
            // the list for _currentChosenBusinesSector.
            SetSector(sectorID);
            Show();
        }

        public override void Show()
        {

            // A position prepared by ScrollTo before Show is applied right away and again in
            // ShowEffectEnded.
            _scroll.horizontalNormalizedPosition = _focusedPosition; // для таба извне
            _scroll.enabled = false; // для диктования своего скорлла
            // Dragging stays off during the show effect. ShowEffectEnded restores it from
            // _isScrollActive.
            _scroll.horizontal = false;
            base.Show();
            // Hides the HUD bottom panel while the shop is open. HideEffectEnded and
            // BuyBuildingAndClosePanel show it again.
            jOnHudBottomPanelIsVisibleSignal.Dispatch(false);
            jSignalOnUIAction.Dispatch(new UiIteractionInfo(UiActionType.Show, "BuildingsShop", UiElementType.Panel, null));
            _producingProductsContainer.gameObject.SetActive(false);
        }

        protected override void ShowEffectEnded(ISpecialEffect specialEffect)
        {
            base.ShowEffectEnded(specialEffect);
            // The ScrollRect was disabled in Show, and it is enabled again before the saved
            // position is applied, so that position holds after the effect.
            _scroll.enabled = true;
            _scroll.horizontal = _isScrollActive;
            _scroll.horizontalNormalizedPosition = _focusedPosition;
            // The list is built only after the show effect, then the camera flies to the sector.
            UpdatePanel();
            FocusOnSector();
        }

        /// <summary>
        /// Scrolls so that the given item is at the left edge of the viewport, and can lock
        /// dragging through scroolActive. The container is created first, so this also works before
        /// the panel was ever shown.
        /// </summary>
        public void ScrollTo(BuildingItem item, bool scroolActive = true)
        {
            InitContainer();

            _scroll.horizontal = scroolActive;
            _isScrollActive = scroolActive;

            float itemWidth = _itemPrefabLayoutElement.preferredWidth;
            float itemSpace = _layoutGroup.spacing;
            float overallItemWidth = itemWidth + itemSpace;
            // The content width is item widths plus spacing between items, so 10 items of 200 with
            // spacing 20 give 2000 + 180 = 2180.
            float overallSpace = itemSpace * (BuildingsContainer.CurrentItems.Count - 1);
            float overallItemsSize = itemWidth * BuildingsContainer.CurrentItems.Count;
            float viewportSize = _scroll.viewport.rect.width;
            float maxScroll = overallItemsSize + overallSpace;

            int itemPointer = 0;
            // Counts the active siblings before the item, so hidden items take no place. If the
            // item is not a child, every active child is counted.
            for (int i = 0; i < CacheMonobehaviorContainer.CachedTransform.childCount; i++)
            {
                Transform currentMonoItem = CacheMonobehaviorContainer.CachedTransform.GetChild(i);

                if (currentMonoItem == item.CacheMonobehavior.CachedTransform)
                {
                    break;
                }

                itemPointer = currentMonoItem.gameObject.activeSelf ? itemPointer + 1 : itemPointer;
            }

            // Offset of the item divided by the scrollable range, clamped to 0..1. With a viewport
            // of 660, the 5th item gives 4 × 220 / (2180 − 660) = 880 / 1520 ≈ 0.58.
            _focusedPosition = Mathf.Clamp01(itemPointer * overallItemWidth / (maxScroll - viewportSize));
            _scroll.horizontalNormalizedPosition = _focusedPosition;
            _producingProductsContainer.gameObject.SetActive(false);
        }

        public void UpdatePanel()
        {
            // Order matters: the sector entry must be resolved first, because the notification
            // counts and the list both read _currentSectorDependecy.
            UpdateSectorDependecies();
            // This may activate a tab, which already rebuilds the list once before the next step.
            UpdateForAvailableBuldingsCount();
            UpdateBuildingsList();
            _userMoney.text = jPlayerProfile.PlayerResources.SoftCurrency;
            _userPrem.text = jPlayerProfile.PlayerResources.HardCurrency;
        }

        /// <summary>
        /// Takes a normalized scroll position. The left arrow stays enabled until x reaches 0.01,
        /// and the right one until x reaches 1, and only when more than _itemsPerPage items exist.
        /// </summary>
        public void OnScrollItemChanged(Vector2 position)
        {
            _leftArrow.interactable = position.x > 0.01f && BuildingsContainer.CurrentItems.Count > _itemsPerPage;
            _rightArrow.interactable = position.x < 1f && BuildingsContainer.CurrentItems.Count > _itemsPerPage;
            // The products panel is placed next to an item's info button, so any scroll closes it,
            // together with the properties tooltip.
            if (_producingProductsContainer.gameObject.activeInHierarchy)
            {
                _producingProductsContainer.gameObject.SetActive(false);
            }
            if (_buildingPropertiesTooltip.Visible)
            {
                _buildingPropertiesTooltip.Hide();
            }
        }

        public void LeftArrowClick()
        {
            // At the right end the position is moved just inside the range before the velocity is
            // set.
            if (_scroll.normalizedPosition.x >= 1)
            {
                _scroll.normalizedPosition = new Vector2(0.99f, 0);
            }
            // Positive velocity moves the content right, which shows earlier items.
            _scroll.velocity = new Vector2(_scrollVelocityByButton, 0);
        }

        public void RightArrowClick()
        {
            // At the left end the position is moved just inside the range before the velocity is
            // set.
            if (_scroll.normalizedPosition.x <= 0)
            {
                _scroll.normalizedPosition = new Vector2(0.01f, 0);
            }
            // Negative velocity moves the content left, which shows later items.
            _scroll.velocity = new Vector2(-_scrollVelocityByButton, 0);
        }

        private void UpdateSectorDependecies()
        {

            IBusinessSector sector = SectorsData.GetBusinessSector(_currentChosenBusinesSector);
            // The sector's name must be a member of BusinessSectorsTypes, otherwise Enum.Parse
            // throws an ArgumentException.
            var sectorType = (BusinessSectorsTypes)Enum.Parse(typeof(BusinessSectorsTypes), sector.BusinessSectorName);
            for (int i = 0; i < SectorDependencieses.Count; i++)
            {
                var sectorDependecy = SectorDependencieses[i];
                if (sectorDependecy.SectorType == sectorType)
                {
                    // A rebuild is requested only when the sector entry changes, and that includes
                    // the first time, when the current entry is still null.
                    _isNeedRecriateList = _currentSectorDependecy != sectorDependecy;
                    if (sectorDependecy.CategoriesFilter != null)
                    {
                        // Only the matching sector's category bar is visible; the bars of all
                        // other sectors are hidden.
                        sectorDependecy.CategoriesFilter.CacheMonobehavior.CachedGameObject.SetActive(true);
                    }
                    // If no entry matches, the previous entry and flag stay as they were.
                    _currentSectorDependecy = sectorDependecy;
                }
                else
                {
                    if (sectorDependecy.CategoriesFilter != null)
                    {
                        sectorDependecy.CategoriesFilter.CacheMonobehavior.CachedGameObject.SetActive(false);
                    }
                }
            }
        }

        protected override void HideEffectEnded(ISpecialEffect specialEffect)
        {
            foreach (SectorDependencies sector in SectorDependencieses)
            {
                // Shows every category toggle of every sector again, so the next opening starts
                // with all of them visible.
                sector.SetActiveFilters(true);
            }
            base.HideEffectEnded(specialEffect);
            // Resets the scroll state left by ScrollTo, so a later plain Show starts at the first
            // item with dragging enabled.
            _isScrollActive = true;
            _focusedPosition = 0f;
            jOnHudBottomPanelIsVisibleSignal.Dispatch(true);
        }

        private void ShowFactorySettings(IMapObject mapObject)
        {
            // An object can be read both ways. When it is also an agricultural field, the plants
            // assigned later replace the production goods.
            var mapBuilding = mapObject as IProductionBuilding;
            var agriculturalField = mapObject as IAgriculturalField;
            List<IProducingItemData> avaliableProductes = null;
            // The products panel is visible only for production buildings and agricultural fields.
            _producingProductsContainer.gameObject.SetActive(mapBuilding != null || agriculturalField != null);
            if (mapBuilding == null && agriculturalField == null)
            {
                return;
            }
            if (mapBuilding != null)
            {
                avaliableProductes = mapBuilding.AvaliableProducingGoods;
            }
            if (agriculturalField != null)
            {
                avaliableProductes = agriculturalField.AvaliablePlants;
            }
            // Each product is paired with its producing time truncated to whole units. Two entries
            // that map to the same Product key make Add throw.
            Dictionary<Product, int> productesWithTime = new Dictionary<Product, int>();
            for (int i = 0; i < avaliableProductes.Count; i++)
            {
                Product product = jProductsData.GetProduct(avaliableProductes[i].OutcomingProducts);

                productesWithTime.Add(product, (int)avaliableProductes[i].ProducingTime);
            }
            _producingProductsContainer.ProductTooltip.Hide();
            _producingProductsContainer.ShowProducts(productesWithTime);
        }

        public override void Hide()
        {
            _producingProductsContainer.ProductTooltip.Hide();
            // Reports the hide only when the panel was visible, so repeated Hide calls do not send
            // duplicate UI events.
            if (Visible)
            {
                jSignalOnUIAction.Dispatch(new UiIteractionInfo(UiActionType.Hide, "BuildingsShop", UiElementType.Panel, null));
            }
            // Clears every selection, so the panel opens with no item selected next time.
            for (int i = 0; i < BuildingsContainer.CurrentItems.Count; i++)
            {
                var buildingItem = (BuildingItem)BuildingsContainer.CurrentItems[i];
                buildingItem.IsSelected = false;
            }
            _buildingPropertiesTooltip.Hide();
            base.Hide();
        }

        /// <summary>
        /// Builds or refreshes the item list for the selected tab. On a rebuild, buildings with an
        /// unmet non-level unlock condition are left out. Every other building gets a state from
        /// its count in the city compared with the count allowed at the player's level.
        /// </summary>
        private void UpdateBuildingsList()
        {
            InitContainer();
            List<IMapObject> mapObjectTypes = GetMapObjectTypes(FilterMapObjectByPanelTabs);
            // A copy of the unlock levels, read only in the rebuild branch below.
            Dictionary<Id<IMapObjectType>, int> unlockDevelopmentBranchStates = new Dictionary<Id<IMapObjectType>, int>(jBuildingsUnlockData.UnlockLevels);
            int playerLevel = jPlayerProfile.CurrentLevelData.CurrentLevel;
            if (_isNeedRecriateList)
            {
                BuildingsContainer.ClearCurrentItems();

                List<BuildingsShopItemData> createBuildingsData = new List<BuildingsShopItemData>();
                foreach (var mapObject in mapObjectTypes)
                {
                    var unlockData = jBuildingsUnlockData.GetUnlockData(mapObject.ObjectTypeID, 0);
                    var isTaskFinded = false;
                    // Conditions on the player's level are skipped here, because the level limits
                    // below handle them. Each condition refreshes its local state before IsAchived
                    // is read.
                    foreach (var unlockDataUnlockCondition in unlockData.UnlockConditions)
                    {
                        if (unlockDataUnlockCondition.ConditionType != ConditionTypes.UserLevelAchived)
                        {
                            unlockDataUnlockCondition.InitLocalStateData();
                            if (!unlockDataUnlockCondition.IsAchived)
                            {
                                isTaskFinded = true;
                                Debug.Log(string.Format("Finded nonachieved {0} condition in {1} building", unlockDataUnlockCondition.ConditionType.ToString(), mapObject.ObjectTypeID.Value));
                                break;
                            }
                        }
                    }
                    if (isTaskFinded)
                    {
                        continue;
                    }
                    int mapObjectCountInCity = jGameManager.CurrentUserCity.GetMapObjectsCountInCity(mapObject.ObjectTypeID);
                    int permittedObjectCountInCity = jBuildingsForPlayerLevelCount.GetBuildingCountForPlayerLevel(playerLevel, mapObject.ObjectTypeID);
                    int unlockLvl;
                    // A limit of -1 is handled as its own case. Because a city count is never
                    // below -1, such a building always takes this branch.
                    if (mapObjectCountInCity >= permittedObjectCountInCity)
                    {
                        if (permittedObjectCountInCity == -1)
                        {
                            // With limit -1, a building with a known unlock level is shown as
                            // UnlockAt that level. Without one it is shown as MaxCount with level
                            // -1.
                            unlockLvl = unlockDevelopmentBranchStates.ContainsKey(mapObject.ObjectTypeID) ? unlockDevelopmentBranchStates[mapObject.ObjectTypeID] : -1;
                            if (unlockLvl != -1)
                            {
                                var createData = new BuildingsShopItemData
                                {
                                    MapObjectData = mapObject,
                                    UnlockLevel = unlockLvl,
                                    CurrentBuildingsCount = mapObjectCountInCity,
                                    LimitBuildingCount = permittedObjectCountInCity,
                                    BuildingState = BuildingState.UnlockAt
                                };
                                createBuildingsData.Add(createData);
                            }
                            else
                            {
                                var createData = new BuildingsShopItemData
                                {
                                    MapObjectData = mapObject,
                                    UnlockLevel = unlockLvl,
                                    CurrentBuildingsCount = mapObjectCountInCity,
                                    LimitBuildingCount = permittedObjectCountInCity,
                                    BuildingState = BuildingState.MaxCount
                                };
                                createBuildingsData.Add(createData);
                            }
                        }
                        else
                        {
                            // The limit is reached, so the next player level that allows more of
                            // this building is looked up. For example, 2 allowed at level 5 with 2
                            // built and more allowed at level 7 gives UnlockAt 7, while -1 gives
                            // MaxCount.
                            unlockLvl = jBuildingsForPlayerLevelCount.GetNextAvailableBuildingPlayerLevel(permittedObjectCountInCity, mapObject.ObjectTypeID);
                            if (unlockLvl == -1)
                            {
                                var createData = new BuildingsShopItemData
                                {
                                    MapObjectData = mapObject,
                                    UnlockLevel = unlockLvl,
                                    CurrentBuildingsCount = mapObjectCountInCity,
                                    LimitBuildingCount = permittedObjectCountInCity,
                                    BuildingState = BuildingState.MaxCount
                                };
                                createBuildingsData.Add(createData);
                            }
                            else
                            {
                                var createData = new BuildingsShopItemData
                                {
                                    MapObjectData = mapObject,
                                    UnlockLevel = unlockLvl,
                                    CurrentBuildingsCount = mapObjectCountInCity,
                                    LimitBuildingCount = permittedObjectCountInCity,
                                    BuildingState = BuildingState.UnlockAt
                                };
                                createBuildingsData.Add(createData);
                            }
                        }
                    }
                    else
                    {
                        // Below the limit the building can be placed now, and its unlock level
                        // defaults to 1 when UnlockLevels has no entry. For example, 2 allowed
                        // with 1 built gives CanBeBuild.
                        unlockLvl = unlockDevelopmentBranchStates.ContainsKey(mapObject.ObjectTypeID) ? unlockDevelopmentBranchStates[mapObject.ObjectTypeID] : 1;
                        var createData = new BuildingsShopItemData
                        {
                            MapObjectData = mapObject,
                            UnlockLevel = unlockLvl,
                            CurrentBuildingsCount = mapObjectCountInCity,
                            LimitBuildingCount = permittedObjectCountInCity,
                            BuildingState = BuildingState.CanBeBuild
                        };
                        createBuildingsData.Add(createData);
                    }
                }
                CreateBuildShopItems(createBuildingsData);
            }
            else
            {
                // Refresh branch: the same unlock-level rules are applied to the existing items.
                // The counts are passed to RefreshItem, which sets the item's state itself.
                for (int i = 0; i < BuildingsContainer.CurrentItems.Count; i++)
                {
                    var item = (BuildingItem)BuildingsContainer.CurrentItems[i];
                    var currentObjects = jGameManager.CurrentUserCity.GetMapObjectsCountInCity(item.CurrentMapObject.ObjectTypeID);
                    var levelObjectCount = jBuildingsForPlayerLevelCount.GetBuildingCountForPlayerLevel(playerLevel, item.CurrentMapObject.ObjectTypeID);
                    int unlockLvl;
                    //Если построены все дома, обновляем ивент на следующее закрытое здание
                    if (currentObjects >= levelObjectCount)
                    {
                        if (levelObjectCount == -1)
                        {
                            unlockLvl = !jBuildingsUnlockData.UnlockLevels.ContainsKey(item.CurrentMapObject.ObjectTypeID) ? -1 : jBuildingsUnlockData.UnlockLevels[item.CurrentMapObject.ObjectTypeID];
                        }
                        else
                        {
                            unlockLvl = jBuildingsForPlayerLevelCount.GetNextAvailableBuildingPlayerLevel(levelObjectCount, item.CurrentMapObject.ObjectTypeID);
                        }
                    }
                    else
                    {
                        unlockLvl = !jBuildingsUnlockData.UnlockLevels.ContainsKey(item.CurrentMapObject.ObjectTypeID) ? 1 : jBuildingsUnlockData.UnlockLevels[item.CurrentMapObject.ObjectTypeID];
                    }
                    item.RefreshItem(unlockLvl, currentObjects, levelObjectCount, false);
                }
                List<BuildingItem> buildingItems = BuildingsContainer.CurrentItems.Cast<BuildingItem>().ToList();
                // OrderBy is stable, so items with equal states keep their current order. The
                // sibling indices are then rewritten to match the new order.
                buildingItems = buildingItems.OrderBy(o => o.BuildingState).ToList();
                for (int i = 0; i < buildingItems.Count; i++)
                {
                    buildingItems[i].CacheMonobehavior.GetCacheComponent<RectTransform>().SetSiblingIndex(i);
                }
            }
            // Arrows and dragging follow the final item count in both branches.
            CheckScrollState();
        }

        private void CreateBuildShopItems(List<BuildingsShopItemData> createBuildingsData)
        {
            // Both sorts are stable, so the final order is by BuildingState in enum order, and
            // within a state by unlock level.
            createBuildingsData = createBuildingsData.OrderBy(o => o.UnlockLevel).ToList();
            createBuildingsData = createBuildingsData.OrderBy(o => o.BuildingState).ToList();
            foreach (var buildingsData in createBuildingsData)
            {
                var item = (BuildingItem)BuildingsContainer.AddItem();
                item.UpdateItem(BuildingsIconsManager, jNewShopBuildItem, buildingsData, jPlayerProfile);
                // Each new item is wired to the buy, select and info handlers of this panel.
                item.SignalOnBuyBuilding.AddListener(OnBuyBuildingSignal);
                item.SignalOnSelectChanged.AddListener(OnItemSelectChanged);
                item.SignalOnInfoButtonClick.AddListener(OnInfoButtonClick);
            }
        }

        private void OnInfoButtonClick(BuildingItem item)
        {
            // Fills and shows the products panel first, so that positioning applies to an active
            // panel.
            ShowFactorySettings(item.CurrentMapObject);
            SetInfoPanelPositionImmediatly(item);
            // Placed again at the end of the frame, so the final position uses the layout as it
            // stands after the panel was activated.
            StartCoroutine(SetInfoPanelPosition(item));
        }

        private IEnumerator SetInfoPanelPosition(BuildingItem item)
        {
            yield return new WaitForEndOfFrame();
            SetInfoPanelPositionImmediatly(item);
        }

        private void SetInfoPanelPositionImmediatly(BuildingItem item)
        {
            // Starts from the info button's world position, then replaces y with the button's
            // anchored y plus the corner offset.
            _producingProductsContainer.transform.position = item.InfoButton.transform.position;
            RectTransform producingPanel = ((RectTransform)_producingProductsContainer.transform);
            Vector2 pos = producingPanel.anchoredPosition;
            pos.y = ((RectTransform)item.InfoButton.transform).anchoredPosition.y + _productsPanelCornerOffset;
            // x is capped at _productsPanelMinXOffset, and the left corner is shown in place of
            // the right one. With a cap of 300 and a computed x of 420, the panel goes to 300 with
            // the left corner.
            if (pos.x > _productsPanelMinXOffset)
            {
                pos.x = _productsPanelMinXOffset;
                _bottomCorner.SetActive(false);
                _bottomCornerLeft.SetActive(true);
            }
            else
            {
                _bottomCorner.SetActive(true);
                _bottomCornerLeft.SetActive(false);
            }
            producingPanel.anchoredPosition = pos;
        }

        private void OnItemSelectChanged(BuildingItem buildingItem)
        {
            // Single selection: selecting one item clears all others. An item without enough power
            // still gets selected, after its signal is dispatched.
            if (buildingItem.IsSelected)
            {
                if (buildingItem.BuildingState == BuildingState.NotEnoughPower)
                {
                    jSignalOnNotEnoughPowerItemSelected.Dispatch();
                }

                for (int i = 0; i < BuildingsContainer.CurrentItems.Count; i++)
                {
                    var item = (BuildingItem)BuildingsContainer.CurrentItems[i];
                    if (item != buildingItem)
                    {
                        item.IsSelected = false;
                    }
                }
                _buildingPropertiesTooltip.Show();

                // The cast requires every shop object to be an IMapBuilding, otherwise it throws
                // an InvalidCastException.
                _buildingPropertiesTooltip.SetMapObject((IMapBuilding)buildingItem.CurrentMapObject, buildingItem);
            }
            else
            {
                // On deselect, the tooltip closes only when no item is still selected.
                bool newVisibleState = true;
                for (int i = 0; i < BuildingsContainer.CurrentItems.Count; i++)
                {
                    var item = (BuildingItem)BuildingsContainer.CurrentItems[i];
                    newVisibleState &= !item.IsSelected;
                }
                if (newVisibleState)
                {
                    _buildingPropertiesTooltip.Hide();
                }
            }
            _producingProductsContainer.gameObject.SetActive(false);
        }

        /// <summary>
        /// возможно не самый оптимальный метод поиска новых зданий
        /// </summary>
        private void UpdateForAvailableBuldingsCount()
        {
            // New-building badges and automatic tab switching apply only after the hard tutorial.
            if (jHardTutorial.IsTutorialCompleted)
            {
                Dictionary<BuildingsCategories, int> newBuildingsCount = GetNewBuildingsCount();
                UpdateNotificationsAndActivateTabWithNewBuildings(newBuildingsCount);
            }
        }

        private void UpdateNotificationsAndActivateTabWithNewBuildings(Dictionary<BuildingsCategories, int> newBuildingsCount)
        {
            var isTabActivated = false;
            // Sets each tab's badge and activates the first tab, in filter order, that has a
            // positive count. GetNewBuildingsCount seeds every category of this filter, so each
            // lookup finds its key.
            foreach (var filter in _currentSectorDependecy.CategoriesFilter.Filters)
            {
                filter.Notification.Value = newBuildingsCount[filter.BuildingsCategory];
                if (!isTabActivated && newBuildingsCount[filter.BuildingsCategory] > 0)
                {
                    isTabActivated = true;
                    ActivateTab(filter.BuildingsCategory);
                }
            }
        }

        private Dictionary<BuildingsCategories, int> GetNewBuildingsCount()
        {
            var newBuildingsCount = new Dictionary<BuildingsCategories, int>();
            // Counts over every shop building of the sector, not only the selected tab, so each
            // tab gets its own badge.
            List<IMapObject> mapObjectTypes = GetMapObjectTypes(FilterMapObjectByTypes);
            var unlockDevelopmentBranchStates = jBuildingsUnlockData.UnlockLevels;
            int playerLevel = jPlayerProfile.CurrentLevelData.CurrentLevel;
            // Each category of the current sector starts at 0.
            _currentSectorDependecy.CategoriesFilter.Filters.ForEach(f => newBuildingsCount.Add(f.BuildingsCategory, 0));
            for (var i = 0; i < mapObjectTypes.Count; i++)
            {
                var mapObjectId = mapObjectTypes[i].ObjectTypeID;
                var unlockData = jBuildingsUnlockData.GetUnlockData(mapObjectId, 0);
                var isTaskFinded = false;
                foreach (var unlockDataUnlockCondition in unlockData.UnlockConditions)
                {
                    if (unlockDataUnlockCondition.ConditionType != ConditionTypes.UserLevelAchived)
                    {
                        unlockDataUnlockCondition.InitLocalStateData();
                        if (!unlockDataUnlockCondition.IsAchived)
                        {
                            isTaskFinded = true;
                            break;
                        }
                    }
                }
                if (isTaskFinded)
                {
                    continue;
                }
                int mapObjectCountInCity = jGameManager.CurrentUserCity.GetMapObjectsCountInCity(mapObjectId);
                var levelAvaifableObjectCount = jBuildingsForPlayerLevelCount.GetBuildingCountForPlayerLevel(playerLevel, mapObjectId);
                int levelLimitBuilding;
                // The level limit is derived as in UpdateBuildingsList. A building whose limit is
                // above the player's current level is skipped below.
                if (mapObjectCountInCity >= levelAvaifableObjectCount)
                {
                    if (levelAvaifableObjectCount == -1)
                    {
                        // Если уровень - это отметка когда нужно закрывать, то пропускаем
                        levelLimitBuilding = !unlockDevelopmentBranchStates.ContainsKey(mapObjectId) ? -1 : jBuildingsUnlockData.UnlockLevels[mapObjectId];

                        //Отбрасываем строения которые построены
                        //потому что для них все еще может действовать кап в конфигах игры
                        levelAvaifableObjectCount = 0;
                    }
                    else
                    {
                        // даже если построили все, то берем уровень следующего здания
                        levelLimitBuilding = jBuildingsForPlayerLevelCount.GetNextAvailableBuildingPlayerLevel(levelAvaifableObjectCount, mapObjectId);
                    }
                }
                else
                {
                    levelLimitBuilding = !unlockDevelopmentBranchStates.ContainsKey(mapObjectId) ? 1 : jBuildingsUnlockData.UnlockLevels[mapObjectId];
                }
                if (jPlayerProfile.CurrentLevelData.CurrentLevel < levelLimitBuilding)
                {
                    continue;
                }
                foreach (var curFilter in _currentSectorDependecy.CategoriesFilter.Filters)
                {
                    if (CanAddToNotification(mapObjectTypes[i], curFilter.BuildingsCategory))
                    {
                        // Adds the number still allowed minus the number built, for every tab
                        // whose category the building belongs to. With 3 allowed and 1 built, each
                        // of its tabs gains 2.
                        newBuildingsCount[curFilter.BuildingsCategory] += levelAvaifableObjectCount - mapObjectCountInCity;
                    }
                }
            }
            return newBuildingsCount;
        }

        private static bool CanAddToNotification(IMapObject mapObject, BuildingsCategories category)
        {
            // Yields false for a null object or a missing category list instead of throwing.
            return mapObject != null && mapObject.Categories != null && mapObject.Categories.Contains(category);
        }
        
        private List<IMapObject> GetMapObjectTypes(Func<IMapObject, bool> filterFunc)
        {
            var resultMapobjectTypes = new List<IMapObject>();
            // The sector type's numeric value is used as the sector id, the same numbering used
            // for the tab cast in OnSectorFilterChanged.
            var mapObjectsForSector = jMapObjectsData.GetAllMapObjectsForSector((Id<IBusinessSector>)(long)(int)_currentSectorDependecy.SectorType);
            for (var i = 0; i < mapObjectsForSector.Count; i++)
            {
                // Keeps only base-level (Level 0) objects, once each, that pass the given filter.
                if (!resultMapobjectTypes.Contains(mapObjectsForSector[i]) &&
                    mapObjectsForSector[i].Level == 0 &&
                    filterFunc.Invoke(mapObjectsForSector[i]))
                {
                    resultMapobjectTypes.Add(mapObjectsForSector[i]);
                }
            }
            return resultMapobjectTypes;
        }

        private bool FilterMapObjectByPanelTabs(IMapObject mapObject)
        {
            if (mapObject == null)
            {
                return false;
            }
            // Yields false when the object has no categories; otherwise it must be in the selected
            // tab and not an excluded type.
            bool filterResult = false;
            if (mapObject.Categories != null)
            {
                filterResult |= mapObject.Categories.Contains(_currentSectorDependecy.CategoriesFilter.CurrentSelectedCategory);
            }
            filterResult &= FilterMapObjectByTypes(mapObject);
            return filterResult;
        }

        private static bool FilterMapObjectByTypes(IMapObject mapObj)
        {
            // The eight types listed here are kept out of both the shop list and the badge counts.
            return mapObj.MapObjectType != MapObjectintTypes.Road &&
                   mapObj.MapObjectType != MapObjectintTypes.Warehouse &&
                   mapObj.MapObjectType != MapObjectintTypes.CityHall &&
                   mapObj.MapObjectType != MapObjectintTypes.OrderDesk &&
                   mapObj.MapObjectType != MapObjectintTypes.Cinema &&
                   mapObj.MapObjectType != MapObjectintTypes.CityOrderDesk &&
                   mapObj.MapObjectType != MapObjectintTypes.Museum &&
                   mapObj.MapObjectType != MapObjectintTypes.HeadQuarter;
        }

        private void InitContainer()
        {
            // The container is created from the item prefab only once, on the first call.
            if (!BuildingsContainer.IsInstantiateed)
            {
                BuildingsContainer.InstaniteContainer(_buildingItemPrefab, 0);
            }
        }

        private void OnBuyBuildingSignal(BuildingItem sender)
        {
            // Requests a rebuild, so the next list update recreates the items with their new
            // counts.
            _isNeedRecriateList = true;
            jSignalOnUIAction.Dispatch(new UiIteractionInfo(UiActionType.Click, "Building", UiElementType.Button, null));
            if (jPlayerProfile.PlayerResources.IsEnoughtForBuy(sender.MapObjectPrice.Price))
            {
                BuyBuildingAndClosePanel(sender.CurrentMapObject.ObjectTypeID);
            }
            else
            {
                // If soft currency is short, the popup shows the exact shortfall. For example, a
                // price of 500 with 320 held shows 180.
                if (jPlayerProfile.PlayerResources.SoftCurrency < sender.MapObjectPrice.Price.SoftPrice)
                {
                    int lackOfSoft = sender.MapObjectPrice.Price.SoftPrice - jPlayerProfile.PlayerResources.SoftCurrency;
                    jPopupManager.Show(new NotEnoughMoneyPopupSettings(PriceType.OnlySoft, lackOfSoft), null);
                }
                else
                {
                    // Here soft currency is enough but other parts of the price are not. The
                    // purchase goes ahead only if this popup is confirmed with Ok.
                    jPopupManager.Show(new NotEnoughResourcesPopupSettings(sender.MapObjectPrice.Price), result =>
                    {
                        if (result == PopupResult.Ok)
                        {
                            BuyBuildingAndClosePanel(sender.CurrentMapObject.ObjectTypeID);
                        }
                    });
                }
            }
            _producingProductsContainer.gameObject.SetActive(false);
        }

        private void BuyBuildingAndClosePanel(Id<IMapObjectType> buildingType)
        {
            // The panel is closed before construction starts, and the HUD bottom panel is shown
            // right away instead of waiting for the hide effect.
            Hide();
            jOnHudBottomPanelIsVisibleSignal.Dispatch(true);
            // Creates a building of level 0 of the given type in the chosen sector at a default
            // position, which starts its placement.
            ConstructionController.CreateMapObject(buildingType, 0, _currentChosenBusinesSector, new Vector3F());
            // After the tutorial, the camera flies to the new building, when one was created and
            // selected.
            if (ConstructionController.SelectedModel != null && jHardTutorial.IsTutorialCompleted)
            {
                jCamera.ZoomTo(ConstructionController.SelectedModel, CameraSwipeMode.Fly, 0.5f, -1f, false);
            }
        }

        private void OnTooltipClosed(UIPanelView uiPanelView)
        {
            for (int i = 0; i < BuildingsContainer.CurrentItems.Count; i++)
            {
                var item = (BuildingItem)BuildingsContainer.CurrentItems[i];
                // Only the item whose object matches the tooltip's object is deselected, which
                // keeps the item state in step with the closed tooltip.
                if (item.CurrentMapObject == _buildingPropertiesTooltip.MapObject)
                {
                    item.IsSelected = false;
                }
            }
        }

        public void OnBankButtonClick()
        {
            // Opens the bank on its soft-currency tab and closes the shop.
            jSignalShowBankPanel.Dispatch(StartTabType.Soft);
            Hide();
        }

        public void OnPremiumBankButtonClick()
        {
            // Opens the bank on its hard-currency tab and closes the shop.
            jSignalShowBankPanel.Dispatch(StartTabType.Hard);
            Hide();
        }

        #endregion
    }
}
