/*
 * Shows which products a price is short of, with their total cost in hard currency, and offers two
 * ways out: pay that cost, or go to a place in the city where the first missing product can be
 * obtained. Initialize builds and measures the container, then calls UpdatePanel with the price
 * from the settings, which adds one card per missing product and sums the cost. Buy checks the
 * balance and, after a confirmation popup, sends the purchase to the server and updates the local
 * profile. OnTradeButtonClick hides all panels and moves the camera to the cinema, an order desk
 * or the trading shop. Taps on Buy are ignored until the show effect has finished.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.Engine.BuildingSystem.GlobalCityMap;
using AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel;
using AllaVex.Engine.UI.Extensions.Trade;
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Views.NotEnoughtResourcesPanel
{
    /// <summary>
    /// Dispatched each time the panel is initialized, so listeners can react to it opening.
    /// </summary>
    public class SignalShowNotEnoughtResourcesPanel : global::strange.extensions.signal.impl.Signal { }
    public class NotEnoughtResourcesPanel : BasePopupView
    {
        /// <summary>
        /// The estimated number of cards that fit in the container, recomputed in Initialize from
        /// the container's width.
        /// </summary>
        public int VisibleItemsCount = 4;

        [SerializeField] private int _minPanelWidth = 720;
        [SerializeField] private int _maxPanelWidth = 960;
        [SerializeField] private int _itemsLimit = 7;
        [SerializeField] private ItemContainer _container;
        [SerializeField] private ProductCountCard _productCountCard;
        [SerializeField] private TextMeshProUGUI _costTest;
        [SerializeField] private RectTransform _panelRect;
        [SerializeField] private Button _buyButton;
        [SerializeField] private Button _tradeButton;

        /// <summary>
        /// The missing amount per product, filled by UpdatePanel and sent with the purchase.
        /// </summary>
        private Dictionary<Id<Product>, int> _notEnoughtProducts;
        /// <summary>
        /// Holds the caller's callback while the confirmation popup is open, so the caller receives
        /// Ok or Cancel from that popup.
        /// </summary>
        private Action<PopupResult> _cachedCallback;
        private Price _itemPrice;
        private int _cost;
        /// <summary>
        /// False from Show until the show effect ends; Buy returns early while it is false.
        /// </summary>
        private bool _isClickable = false;

        public Button BuyButton { get { return _buyButton; } }

        [Inject]
        public SignalShowNotEnoughtResourcesPanel jSignalShowNotEnoughtResourcesPanel { get; set; }
        [Inject]
        public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }
        [Inject]
        public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }
        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }
        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }
        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }
        [Inject]
        public IProductsData jProductsData { get; set; }
        [Inject]
        public IPopupManager jPopupManager { get; set; }
        [Inject]
        public SignalOnBuyMissingProductsAction jSignalOnBuyMissingProductsAction { get; set; }
        [Inject]
        public IUIManager jUiManager { get; set; }
        [Inject]
        public IGameManager jGameManager { get; set; }
        [Inject]
        public SignalOnUIAction jSignalOnUIAction { get; set; }
        [Inject]
        public SignalShowTradePanel jSignalShowTradePanel { get; set; }
        [Inject]
        public SignalOnCinenaAttentionTap jCinemaAttentionTapSignal { get; set; }
        [Inject]
        public SignalForceOnActivateCall jSignalForceOnActivateCall { get; set; }
        [Inject]
        public SignalShowCityOrderDeskView jSignalShowCityOrderDeskView { get; set; }
        [Inject]
        public ICamera jCamera { get; set; }

        public override void Initialize(IPopupSettings settings)
        {
            jSignalShowNotEnoughtResourcesPanel.Dispatch();
            _notEnoughtProducts = new Dictionary<Id<Product>, int>();
            if (!_container.IsInstantiateed)
            {
                _container.InstaniteContainer(_productCountCard);
            }
            var containerWidth = ((RectTransform)_container.transform).rect.width;
            // One card slot per 190 units of width, rounded; for example, a container 760 wide
            // gives 4.
            VisibleItemsCount = Mathf.RoundToInt(containerWidth / 190f);
            // The settings must be NotEnoughResourcesPopupSettings, whose Price drives the whole
            // panel.
            var set = settings as NotEnoughResourcesPopupSettings;
            UpdatePanel(set.Price);
        }

        private void CheckPanelWidth()
        {
            // With the default limit, seven or more cards widen the panel to the maximum width and
            // fewer use the minimum; only the width changes.
            if (_container.CurrentItems.Count >= _itemsLimit)
            {
                _panelRect.sizeDelta = new Vector2(_maxPanelWidth, _panelRect.rect.height);
            }
            else
            {
                _panelRect.sizeDelta = new Vector2(_minPanelWidth, _panelRect.rect.height);
            }
        }
        protected override void ShowEffectEnded(ISpecialEffect specialEffect)
        {
            base.ShowEffectEnded(specialEffect);
            _isClickable = true;
        }
        public override void Show()
        {
            _isClickable = false;
            base.Show();
            // Cleared after base.Show, so a callback left over from an earlier Buy cannot fire for
            // this showing.
            _cachedCallback = null;
        }

        public override void Show(Action<PopupResult> callback)
        {
            _isClickable = false;
            base.Show(callback);
            _cachedCallback = null;
        }
        private void UpdatePanel(Price price)
        {
            _itemPrice = price;
            // Everything derived from a previous price is reset before the new price is read.
            _notEnoughtProducts.Clear();
            _container.ClearCurrentItems();
            _cost = 0;
            if (_itemPrice.IsNeedHard)
            {
                // The hard-currency part of the price counts at face value.
                _cost += _itemPrice.HardPrice;
            }
            if (_itemPrice.IsNeedProducts)
            {
                foreach (var productPrice in _itemPrice.ProductsPrice)
                {
                    var productCount = jPlayerProfile.PlayerResources.GetProductCount(productPrice.Key);
                    var difference = productPrice.Value - productCount;
                    // Only products the player holds fewer of than required get a card, which
                    // shows the shortfall.
                    if (difference > 0)
                    {
                        var productData = jProductsData.GetProduct(productPrice.Key);
                        var ownProduct = (ProductCountCard)_container.AddItem();
                        ownProduct.Initialize(productData, jProductTextureContainer.GetProductSprite(productPrice.Key), true, difference);
                        // Removing before adding keeps one subscription per handler, even when the
                        // container hands back a card that was used before.
                        ownProduct.SignalOnSelected.RemoveListener(OnSelectItem);
                        ownProduct.SignalOnSelected.AddListener(OnSelectItem);
                        ownProduct.SignalOnHideTooltip.RemoveListener(OnItemHide);
                        ownProduct.SignalOnHideTooltip.AddListener(OnItemHide);
                        // Each missing unit is charged at the product's hard price; for example, a
                        // hard price of 10 plus 3 missing units at 4 each gives a cost of 22.
                        _cost += difference * jProductsData.GetProduct(productPrice.Key).HardPrice;
                        _notEnoughtProducts.Add(productPrice.Key, difference);
                    }
                }
            _tradeButton.gameObject.SetActive(true);
            }
            CheckPanelWidth();
            _costTest.text = _cost.ToString();
        }

        private void OnItemHide()
        {
            jSignalOnNeedToHideTooltip.Dispatch();
        }

        private void OnSelectItem(TooltipData tooltipData)
        {
            switch (tooltipData.Type)
            {
                case TooltipType.ProductItems:
                // For product tooltips, the go-to action closes this popup, so following the
                // tooltip leaves nothing open in front of it.
                tooltipData.OnGoToClickAction = Hide;
                break;
            }
            jSignalOnNeedToShowTooltip.Dispatch(tooltipData);
        }
        public void HideNotEnoughResourcesPanel()
        {
            jSignalOnUIAction.Dispatch(new UiIteractionInfo(UiActionType.Hide, "NotEnoughtResources", UiElementType.Popup));
            // The result is set before Hide, so it reports Hide rather than a value left from
            // earlier.
            CurrentPopupResult = PopupResult.Hide;
            Hide();
        }
        public void Buy()
        {
            if (!_isClickable)
            {
                return;
            }
            jSignalOnUIAction.Dispatch(new UiIteractionInfo(UiActionType.Click, "Confirm_NotEnoughtResources", UiElementType.Button));
            // Payment is offered only when the cost does not exceed the hard currency balance; an
            // equal balance counts as enough.
            if (_cost <= jPlayerProfile.PlayerResources.HardCurrency)
            {
                jPopupManager.Show(new PurchaseByPremiumPopupSettings(_cost), (result) =>
                {
                    if (result == PopupResult.Ok)
                    {
                        // The server call's completion callback is empty; the local profile is
                        // updated straight away below, without waiting for it.
                        jServerCommunicator.PurchaseProducts(jPlayerProfile.UserCity.Id, _notEnoughtProducts, () =>
                        {
                        });
                        jPlayerProfile.PlayerResources.AddProducts(_notEnoughtProducts);
                        jPlayerProfile.PlayerResources.BuyHardCurrency(_cost);
                        // Reports which products were bought and the total cost.
                        jSignalOnBuyMissingProductsAction.Dispatch(new MissingProductsInfo(_notEnoughtProducts, _cost));
                        if (_cachedCallback != null)
                        {
                            _cachedCallback(PopupResult.Ok);
                        }
                    }
                    else
                    {
                        if (_cachedCallback != null)
                        {
                            _cachedCallback(PopupResult.Cancel);
                        }
                    }
                });
                // Runs after the confirmation popup opens; the lambda reads _cachedCallback only
                // when the result arrives, so it sees this value. Clearing CurrentPopupCallback
                // means the caller's callback is answered from the confirmation result.
                _cachedCallback = CurrentPopupCallback;
                CurrentPopupCallback = null;
                Hide();
            }
            else
            {
                // When hard currency is short, shows the not-enough-money popup with the full
                // cost, then closes this panel through the cancel path.
                jPopupManager.Show(new NotEnoughMoneyPopupSettings(PriceType.OnlyHard, _cost));
                OnCancelButtonClick();
            }
        }

        public void OnTradeButtonClick()
        {
            // Remains the id when no product is short, and the go-to lookup below then decides the
            // destination.
            var productId = (Id<Product>)(-9999L);
            // The first product, in price order, that the player holds fewer of than required
            // decides the destination.
            foreach (var productPrice in _itemPrice.ProductsPrice)
            {
                var productCount = jPlayerProfile.PlayerResources.GetProductCount(productPrice.Key);
                if (productCount < productPrice.Value)
                {
                    productId = productPrice.Key;
                    break;
                }
            }
            // All panels are hidden without animation before the camera moves.
            jUiManager.HideAllPanelsWithoutAnimation();
            var goToTarget = jProductsData.GetGoToTypeByProduct(productId);
            switch (goToTarget)
            {
                case GoToType.Cinema:
                {
                    GoToCinema();
                    break;
                }

                case GoToType.FarmOrderDesk:
                {
                    GoToOrderDesk(BusinessSectorsTypes.Farm);
                    break;
                }

                case GoToType.HeavyIndustryOrderDesk:
                {
                    GoToOrderDesk(BusinessSectorsTypes.HeavyIndustry);
                    break;
                }

                case GoToType.CityOrderDesk:
                {
                    GoToOrderDesk(BusinessSectorsTypes.Town);
                    break;
                }
                case GoToType.TradingShop:
                {
                    GoToTradingShop();
                    break;
                }
                // Any other go-to type also leads to the trading shop.
                default:
                {
                    GoToTradingShop();
                    break;
                }
            }
        }

        private void GoToCinema()
        {
            var cinema = jGameManager.CurrentUserCity.GetMapObjectInCityByType(MapObjectintTypes.Cinema);
            if (cinema != null)
            {
                FocusOnBuilding(cinema);
            }
            // The attention signal is sent even when the city has no cinema; in that case the
            // camera does not move.
            jCinemaAttentionTapSignal.Dispatch();
        }

        private void GoToOrderDesk(BusinessSectorsTypes sectorType)
        {
            IMapObject orderDesk = null;
            switch (sectorType)
            {
                // Town uses the city order desk, while farm and heavy industry use their sector's
                // order desk, found by sector id.
                case BusinessSectorsTypes.Town:
                {
                    orderDesk = jGameManager.CurrentUserCity.GetMapObjectInCityByType(MapObjectintTypes.CityOrderDesk);
                    break;
                }
                case BusinessSectorsTypes.HeavyIndustry:
                case BusinessSectorsTypes.Farm:
                {
                    orderDesk = jGameManager.CurrentUserCity.GetMapObjectInCityByType(MapObjectintTypes.OrderDesk, sectorType.GetBusinessSectorId());
                    break;
                }
                // Other sectors have no order desk here, so the method does nothing.
                default:
                {
                    return;
                }
            }
            var mapObject = (IMapBuilding) orderDesk;
            // An unlocked desk is focused and activated, and for the town desk its view is also
            // shown.
            if (!mapObject.IsLocked)
            {
                FocusOnBuilding(orderDesk);
                jSignalForceOnActivateCall.Dispatch(orderDesk);
                if (sectorType == BusinessSectorsTypes.Town)
                {
                    jSignalShowCityOrderDeskView.Dispatch();
                }
                return;
            }
            // A locked desk is still focused, then the first repair panel whose Init accepts the
            // building is shown: the soon panel, then the HQ panel, otherwise the common repair
            // panel.
            FocusOnBuilding(orderDesk);
            var repairBuildingPanel = UIManager.GetPanel<RepairBuildingSoonPanel>();
            var repairHQBuildingPanel = UIManager.GetPanel<RepairHQBuildingPanel>();
            if (repairBuildingPanel.Init(mapObject))
            {
                repairBuildingPanel.Show();
                return;
            }
            if (repairHQBuildingPanel.Init(mapObject))
            {
                repairHQBuildingPanel.Show();
                return;
            }
            var repairBuildingPanelCommon = UIManager.GetPanel<RepairBuildingPanel>();
            repairBuildingPanelCommon.Init(mapObject);
            repairBuildingPanelCommon.Show();

        }

        private void GoToTradingShop()
        {
            TradingShopBuildingView tradingShopView = jGameManager.GlobalCityMapView.TradingShopBuildingView;
            // Flies the camera to the trading shop, then calls the shop's tap handler as if the
            // player had tapped it.
            jCamera.ZoomTo((AGlobalCityBuildingView)tradingShopView, CameraSwipeMode.Fly, 0.5f);
            tradingShopView.OnMapObjectViewTap();
        }

        private void FocusOnBuilding(IMapObject mapObject)
        {
            // Every camera move in this panel uses the fly mode with the same 0.5 value.
            jCamera.ZoomTo(mapObject, CameraSwipeMode.Fly, 0.5f);
        }
    }
}
