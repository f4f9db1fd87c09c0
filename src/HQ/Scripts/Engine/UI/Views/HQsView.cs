namespace Assets.Scripts.Engine.UI.Views
{
    using Assets.Scripts.Engine.Analytics.Model;
    using strange.extensions.injector.api;
    using strange.extensions.signal.impl;
    using GameLogic.BuildingSystem.Products.Models.api;
    using LanraRa.UI.Core.Components;
    using LanraRa.UI.Core.Views;
    using AllaVex.Engine.UI.Extensions;
    using AllaVex.Engine.UI.UIAnimations;
    using AllaVex.Engine.UI.Views.BuildingsShopPanel;
    using AllaVex.Engine.UI.Views.HQ;
    using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
    using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
    using AllaVex.GameLogic.PlayerProfile.Models.Api;
    using AllaVex.GameLogic.Utilities;
    using System.Linq;
    using Assets.LanraRa.UI.Core.Signals;
    using Assets.LanraRa.Utilities;
    using AllaVex.Engine.UI.Views;
    using AllaVex.GameLogic.GameManager.Models.api;
    using Assets.Scripts.Engine.Analytics;
    using Assets.Scripts.Engine.UI.Views.Popups;
    using Assets.Scripts.Engine.UI.Views.Popups.Settings;
    using UnityEngine;
    using UnityEngine.UI;
    using FlyDestinationType = global::FlyDestinationType;
    using IGameManager = AllaVex.GameLogic.GameManager.Models.api.IGameManager;

    public class HQsView : UIPanelView
    {
        [SerializeField] private SectorsFilter _sectorsFilter;
        [SerializeField] private ItemContainer _buildingsContainer;
        [SerializeField] private ProductionBuildingItem _buildingItemPrefab;

        [SerializeField] private Button _leftArrow;
        [SerializeField] private Button _rightArrow;

        [SerializeField] private ScrollRect _scroll;
        [SerializeField] private float _scrollVelocityByButton = 1500;

        [SerializeField] private Sprite _experienceIcon;

        [SerializeField] private GameObject _visitSector;
        [SerializeField] private GameObject _buildFactory;

        private bool _isScrollActive = true;

        private BusinessSectorsTypes _currentFilter;
        private ProductionBuildingItem _currentSelectedItem;

        private int _itemsPerPage = 4;
        private float _focusedPosition;

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public IPopupManager jPopupManager { get; set; }

        [Inject]
        public IBuildingsIconsManager jBuildingsIconsManager { get; set; }

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        [Inject]
        public ISkipIntervalsData jSkipIntervalsData { get; set; }

        [Inject]
        public IProductsData jProductsData { get; set; }

        [Inject]
        public ISectorStatusUtil jSectorStatusUtil { get; set; }

        [Inject]
        public SignalShowBuildignPanel jSignalShowBuildingPanel { get; set; }

        [Inject]
        public AllaVex.Engine.UI.Extensions.MapObjects.Warehouse.SignalShowWarehousePanel jSignalShowWarehousePanel { get; set; }

        [Inject]
        public SignalOnSkipProduction jSignalOnSkipProduction { get; set; }

        [Inject]
        public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }

        [Inject]
        public RemoveProductSlotSignal jRemoveProductSlotSignal { get; set; }

        [Inject]
        public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }

        [Inject]
        public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }

        [Inject]
        public SignalShowBuildingsShopPanel jSignalShowBuildingsShopPanel { get; set; }

        public Id<IBusinessSector> RelatedBussinessSector { get; set; }

        [PostConstruct]
        public void PostConstruct()
        {
            _sectorsFilter.SignalOnFilterChanged.AddListener(OnChangeSectorFilter);
        }

        protected override void Awake()
        {
            if (_sectorsFilter == null)
                throw new System.NullReferenceException("Sector filter object is null!");

            if (_buildingsContainer == null)
                throw new System.NullReferenceException("Buildings container is null!");

            if (_buildingItemPrefab == null)
                throw new System.NullReferenceException("Building prefab is null!");

            if (_leftArrow == null)
                throw new System.NullReferenceException("Left arrow item is null!");

            if (_rightArrow == null)
                throw new System.NullReferenceException("Right arrow item is null!");

            if (_scroll == null)
                throw new System.NullReferenceException("Scroll object is null!");

            if (_experienceIcon == null)
                throw new System.NullReferenceException("Experience icon is null!");


            base.Awake();

            _sectorsFilter.CurrentSelectedCategory = 
                _currentFilter = BusinessSectorsTypes.Town;

            _scroll.horizontal = false;

            _scroll.normalizedPosition = Vector2.zero;
            OnScrollItemChanged(Vector2.zero);
        }

        private void OnChangeSectorFilter(SectorsFilter filter)
        {
            if (_currentFilter == filter.CurrentSelectedCategory)
                return;

            _currentFilter = filter.CurrentSelectedCategory;

            UpdateFactoriesView();

            _scroll.normalizedPosition = Vector2.zero;
            OnScrollItemChanged(Vector2.zero);
        }

        private void CheckScrollState()
        {
            _scroll.horizontal = _buildingsContainer.CurrentItems.Count > _itemsPerPage;

            _leftArrow.interactable = _buildingsContainer.CurrentItems.Count > _itemsPerPage;
            _rightArrow.interactable = _buildingsContainer.CurrentItems.Count > _itemsPerPage;
        }
        
        private void InitContainer()
        {
            if (!_buildingsContainer.IsInstantiateed)
                _buildingsContainer.InstaniteContainer(_buildingItemPrefab);
        }

        private void UpdateSectorsFilter()
        {
            foreach (var sector in jPlayerProfile.AvailableBusinessSectors)
            {
                if (!jSectorStatusUtil.IsSectorLocked(sector.Value))
                {
                    _sectorsFilter.SetFilterEnabled(
                        true, 
                        (BusinessSectorsTypes)sector.Value
                    );
                }
            }
        }

        private void UpdateFactoriesView()
        {
            _currentSelectedItem = null;

            InitContainer();
            ClearItemsContainer();

            var currentSector =  jGameManager.CurrentUserCity
                .GetBusinessSectorById((Id<IBusinessSector>)(int)_currentFilter);

            if (currentSector == null)
            {
                _visitSector.SetActive(true);
                return;
            }

            var isEmpty = true;

            foreach (var item in currentSector.MapObjects)
            {
                _visitSector.SetActive(false);

                if (!item.IsConstructed) continue;

                var factoryObject = item as IProductionBuilding;
                if (factoryObject != null)
                {
                    isEmpty = false;

                    var view = _buildingsContainer.AddItem() as ProductionBuildingItem;

                    if (view != null)
                    {
                        view.UpdateItem(
                            item, 
                            jBuildingsIconsManager, 
                            jProductTextureContainer, 
                            jProductsData, 
                            jSkipIntervalsData
                        );

                        view.OnGoToManufactureSignal.AddListener(OnGoToManufacture);
                        view.OnSelectionChangedSignal.AddListener(SelectedItemChanged);
                        view.OnCollectClickSignal.AddListener(OnCollectProduct);
                        view.OnSkipProductionClickSignal.AddListener(OnSkipProduction);
                        view.InitTooltipSignals(jSignalOnNeedToShowTooltip, jSignalOnNeedToHideTooltip);
                    }

                }
            }

            _buildFactory.SetActive(isEmpty);

            CheckScrollState();
        }

        private void ClearItemsContainer()
        {
            foreach (var item in _buildingsContainer.CurrentItems.Cast<ProductionBuildingItem>())
            {
                item.OnGoToManufactureSignal.RemoveListener(OnGoToManufacture);
                item.OnSelectionChangedSignal.RemoveListener(SelectedItemChanged);
                item.OnCollectClickSignal.RemoveListener(OnCollectProduct);
                item.OnSkipProductionClickSignal.RemoveListener(OnSkipProduction);
            }

            _buildingsContainer.ClearCurrentItems();
        }

        private void OnGoToManufacture(ProductionBuildingItem item)
        {
            jSignalShowBuildingPanel.Dispatch(item.CurrentMapObject, false);
            Hide();
        }

        private void SelectedItemChanged(ProductionBuildingItem item)
        {
            if (item.IsSelected)
            {
                if (_currentSelectedItem != null
                    && _currentSelectedItem != item)
                    _currentSelectedItem.Deselect();

                _currentSelectedItem = item;
            }
            else
            {
                if (_currentSelectedItem == item)
                    _currentSelectedItem = null;
            }
        }

        private void OnCollectProduct(ProductionBuildingItem item, IProduceSlot slot, Vector3 position)
        {
            if (item.CurrentMapObject is IProductionBuilding factoryObject)
            {
                var target = factoryObject.CurrentProduceSlots.Find(curr => curr.SlotId == slot.SlotId);

                if (IsCollectPossible(target))
                {
                    var sprite = jProductTextureContainer.GetProductSprite(target.ItemDataIsProducing.OutcomingProducts);
                    var experience = jProductsData.GetProduct(target.ItemDataIsProducing.OutcomingProducts).ExperienceUp * target.ItemDataIsProducing.Amount;
                    
                    jStartUIObjectAnimationSignal.Dispatch(
                        Camera.main.ScreenToWorldPoint(position),
                        FlyDestinationType.Warehouse,
                        sprite,
                        target.ItemDataIsProducing.Amount.ToString());
                    
                    jStartUIObjectAnimationSignal.Dispatch(
                        Camera.main.ScreenToWorldPoint(position),
                        FlyDestinationType.Experience,
                        _experienceIcon,
                        experience.ToString());

                    jRemoveProductSlotSignal.Dispatch(target);

                    factoryObject.ShipProduct(target.Id, item.RemoveSlot);
                }
            }
        }

        private bool IsCollectPossible(IProduceSlot slot)
        {
            if (slot.IsWaitingResponse)
                return false;

            if (!jPlayerProfile.PlayerResources.IsCanPlaceToWarehouse(slot.ItemDataIsProducing.Amount))
            {
                jPopupManager.Show(new NotEnoughSpacePopupSettings(), result =>
                {
                    if (result == PopupResult.Ok)
                    {
                        jSignalShowWarehousePanel.Dispatch(true);
                    }
                });

                return false;
            }

            return true;
        }

        private void OnSkipProduction(ProductionBuildingItem item, IProduceSlot slot)
        {
            if (item.CurrentMapObject is IProductionBuilding factoryObject)
            {
                var currentSlot = factoryObject.CurrentProduceSlots.Find(curr => curr.SlotId == slot.SlotId);

                if (currentSlot == null || currentSlot.IsWaitingResponse) return;

                var cost = jSkipIntervalsData.GetCurrencyForTime((int)currentSlot.CurrentProducingTime);

                jPopupManager.Show(new PurchaseByPremiumPopupSettings(cost, null), result =>
                {
                    if (result == PopupResult.Ok)
                    {
                        var lastCost = jSkipIntervalsData.GetCurrencyForTime((int)currentSlot.CurrentProducingTime);

                        if (jPlayerProfile.PlayerResources.HardCurrency >= lastCost)
                        {
                            factoryObject.SkipSlot(currentSlot.SlotId, item.UpdateSlot);

                            jSignalOnSkipProduction.Dispatch
                                (new SkipProductionInfo(factoryObject.Name, factoryObject.ObjectTypeID.Value.ToString(), currentSlot.ItemDataIsProducing, lastCost));
                        }
                    }
                });
            }
        }

        public override void Show()
        {
            _scroll.horizontalNormalizedPosition = _focusedPosition;

            ((Behaviour)_scroll).enabled = false;
            _scroll.horizontal = false;
            base.Show();

            UpdateSectorsFilter();
        }

        public void OnVisitSectorButtonClick()
        {
            jGameManager.LoadCurrentUserCityMapSector(jGameManager.CurrentUserCity.Id, RelatedBussinessSector);
            Hide();
        }

        public void OnGoToBuildingShopClick()
        {
            Hide();
            jSignalShowBuildingsShopPanel.Dispatch(RelatedBussinessSector);
        }



        protected override void ShowEffectEnded(ISpecialEffect specialEffect)
        {
            base.ShowEffectEnded(specialEffect);

            ((Behaviour)_scroll).enabled = true;
            _scroll.horizontal = _isScrollActive;
            _scroll.horizontalNormalizedPosition = _focusedPosition;
            _sectorsFilter.CurrentSelectedCategory = 
                (BusinessSectorsTypes) RelatedBussinessSector.Value;
            _currentFilter = BusinessSectorsTypes.Unsupported;
            OnChangeSectorFilter(_sectorsFilter);

        }

        public void OnScrollItemChanged(Vector2 position)
        {
            _leftArrow.interactable = position.x > 0.01f && _buildingsContainer.CurrentItems.Count > _itemsPerPage;
            _rightArrow.interactable = position.x < 1 && _buildingsContainer.CurrentItems.Count > _itemsPerPage;
        }

        public void LeftArrowClick()
        {
            if (_scroll.normalizedPosition.x >= 1)
                _scroll.normalizedPosition = new Vector2(0.99f, 0);

            _scroll.velocity = new Vector2(_scrollVelocityByButton, 0);
        }

        public void RightArrowClick()
        {
            if (_scroll.normalizedPosition.x <= 0)
                _scroll.normalizedPosition = new Vector2(0.01f, 0);

            _scroll.velocity = new Vector2(-_scrollVelocityByButton, 0);
        }
    }
}
