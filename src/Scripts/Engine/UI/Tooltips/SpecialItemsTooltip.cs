/*
 * Tooltip for a product the player needs: its name, a localized hint on where to get it, and the
 * hard-price cost of the missing amount. ShowTooltip stores the TooltipData, fills the texts
 * (caching the player's current count on the way), places the panel beside the item and activates
 * it. The buy button opens a not-enough-resources popup. The go-to button closes all panels and
 * uses the product's GoToType to fly the camera to a cinema, an order desk or the trading shop. A
 * pointer press on the tooltip hides it.
 */
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.Engine.BuildingSystem.GlobalCityMap;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Extensions.MapObjects.CinemaPanel;
using AllaVex.Engine.UI.Extensions.Trade;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Tooltips
{
    public class SpecialItemsTooltip : View, IPointerDownHandler
    {
        [Inject] public IPopupManager jPopupManager { get; set; }
        [Inject] public IPlayerProfile jPlayerProfile { get; set; }
        [Inject] public SignalShowTradePanel jSignalShowTradePanel { get; set; }
        [Inject] public SignalShowCityOrderDeskView jSignalShowCityOrderDeskView { get; set; }
        [Inject] public SignalOnCinenaAttentionTap jCinemaAttentionTapSignal { get; set; }
        [Inject] public SignalForceOnActivateCall jSignalForceOnActivateCall { get; set; }
        [Inject] public IGameManager jGameManager { get; set; }
        [Inject] public IUIManager jUiManager { get; set; }
        [Inject] public ICamera jCamera { get; set; }
        [Inject] public IProductsData jProductsData { get; set; }
        
        [SerializeField] private TextMeshProUGUI _tooltipTitle;
        [SerializeField] private TextMeshProUGUI _tooltipDescription;
        [SerializeField] private TextMeshProUGUI _hardCost;
        [SerializeField] private Button _buyButton;
        [SerializeField] private GameObject _leftCorner;
        [SerializeField] private GameObject _rightCorner;

        /// <summary>
        /// Data from the last ShowTooltip call; the text, position and click handlers all read it.
        /// </summary>
        private TooltipData _tooltipData;
        /// <summary>
        /// Player's stock of the product, refreshed by GetProductBuyoutCost and read by
        /// IsProductAvailable.
        /// </summary>
        private int _playerProductAmount;

        public void OnBuyButtonClick()
        {
            // The price lists only this product, at the full required amount rather than the
            // shortfall; the popup's result callback does nothing.
            Price modalPrice = new Price {PriceType = PriceType.OnlyResources, ProductsPrice = new Dictionary<Id<Product>, int>()};
            modalPrice.ProductsPrice.Add(_tooltipData.ProductItem.ProductTypeID, _tooltipData.ProductAmount);
            
            jPopupManager.Show(new NotEnoughResourcesPopupSettings(modalPrice), result => { });

            HideTooltip();
        }

        /// <summary>
        /// The caller's optional OnGoToClickAction runs before navigation, and the tooltip is
        /// hidden whichever destination is chosen.
        /// </summary>
        private void OpenSpecialItemPanel()
        {
            _tooltipData.OnGoToClickAction?.Invoke();

            switch (jProductsData.GetGoToTypeByProduct(_tooltipData.ProductItem.ProductTypeID))
            {
                case GoToType.Cinema:
                    GoToCinema();
                    break;
                    
                case GoToType.FarmOrderDesk:
                    GoToOrderDesk(BusinessSectorsTypes.Farm);
                    break;
                
                case GoToType.HeavyIndustryOrderDesk:
                    GoToOrderDesk(BusinessSectorsTypes.HeavyIndustry);
                    break;
                
                case GoToType.CityOrderDesk:
                    GoToOrderDesk(BusinessSectorsTypes.Town);
                    break;

                case GoToType.TradingShop:
                    GoToTradingShop();
                    break;

                // Unlisted GoToType values go to the trading shop, as TradingShop does.
                default:
                    GoToTradingShop();
                    break;
            }

            HideTooltip();
        }

        private void GoToCinema()
        {
            // Without a cinema in the city the camera stays where it is, but the attention signal
            // is still dispatched.
            var cinema = jGameManager.CurrentUserCity.GetMapObjectInCityByType(MapObjectintTypes.Cinema);
            if (cinema != null)
            {
                FocusOnBuilding(cinema);
            }

            jCinemaAttentionTapSignal.Dispatch();
        }

        private void GoToOrderDesk(BusinessSectorsTypes sectorType)
        {
            IMapObject orderDesk;
            
            // Town uses the city order desk type, other sectors look up the generic order desk by
            // sector id, and Unsupported returns with nothing done.
            if (sectorType == BusinessSectorsTypes.Town)
            {
                orderDesk = jGameManager.CurrentUserCity.GetMapObjectInCityByType(MapObjectintTypes.CityOrderDesk);
            }
            else if (sectorType != BusinessSectorsTypes.Unsupported)
            {
                orderDesk = jGameManager.CurrentUserCity.GetMapObjectInCityByType(MapObjectintTypes.OrderDesk, sectorType.GetBusinessSectorId());
            }
            else
            {
                return;
            }

            // The desk's lock state decides between activating it and offering a repair panel.
            var mapBuilding = (IMapBuilding) orderDesk;

            if (!mapBuilding.IsLocked)
            {
                FocusOnBuilding(orderDesk);
                // Unlocked: the camera focuses, the desk is force-activated, and for Town the city
                // order desk view also opens.
                jSignalForceOnActivateCall.Dispatch(orderDesk);

                if (sectorType == BusinessSectorsTypes.Town)
                {
                    jSignalShowCityOrderDeskView.Dispatch();
                }
            }
            else
            {
                FocusOnBuilding(orderDesk);

                RepairBuildingSoonPanel panel   = UIManager.GetPanel<RepairBuildingSoonPanel>();
                RepairHQBuildingPanel   hqPanel = UIManager.GetPanel<RepairHQBuildingPanel>();

                // Locked: the soon-repair panel is shown if its Init accepts the building,
                // otherwise the HQ repair panel; failing both, the general repair panel is shown
                // without checking its Init result.
                if (panel.Init(mapBuilding))
                {
                    panel.Show();
                }
                else if (hqPanel.Init(mapBuilding))
                {
                    hqPanel.Show();
                }
                else
                {
                    RepairBuildingPanel repairHQPanel = UIManager.GetPanel<RepairBuildingPanel>();
                    repairHQPanel.Init(mapBuilding);
                    repairHQPanel.Show();
                }
            }
        }

        private void GoToTradingShop()
        {
            TradingShopBuildingView tradingView = jGameManager.GlobalCityMapView.TradingShopBuildingView;

            // Flies over 0.5, the same value FocusOnBuilding uses, then calls the shop view's tap
            // handler directly so it opens as if tapped.
            jCamera.ZoomTo(tradingView, CameraSwipeMode.Fly, 0.5f);

            tradingView.OnMapObjectViewTap();
        }

        public void OnGoToButtonClick()
        {
            // Panels close instantly before navigation begins.
            jUiManager.HideAllPanelsWithoutAnimation();

            OpenSpecialItemPanel();
        }

        private void FocusOnBuilding(IMapObject mapObject)
        {
            jCamera.ZoomTo(mapObject, CameraSwipeMode.Fly, 0.5f);
        }

        public void ShowTooltip(TooltipData data)
        {
            _tooltipData = data;
            
            // UpdateTooltipData also refreshes the cached player count that decides whether the
            // buy button shows.
            UpdateTooltipData();
            SetTooltipPosition();

            gameObject.SetActive(true);
        }

        public void HideTooltip()
        {
            gameObject.SetActive(false);
        }

        private void UpdateTooltipData()
        {
            _tooltipTitle.text = _tooltipData.ProductItem.ProductName;
            _tooltipDescription.text = SetTooltipDescription();
            // Must run before IsProductAvailable on the next line, because it refreshes
            // _playerProductAmount.
            _hardCost.text = GetProductBuyoutCost().ToString();

            // The buy button shows only while the player holds less than the required amount.
            _buyButton.gameObject.SetActive(!IsProductAvailable());
        }

        private string SetTooltipDescription()
        {
            string tooltipTextKey = string.Empty;

            // Uses the same GoToType as OpenSpecialItemPanel, so the text names where the go-to
            // button leads; unlisted types leave the key as string.Empty.
            switch (jProductsData.GetGoToTypeByProduct(_tooltipData.ProductItem.ProductTypeID))
            {
                case GoToType.Cinema:
                    tooltipTextKey = "SHARED_TOOLTIP_DESC_CINEMA";
                    break;
                case GoToType.FarmOrderDesk:
                    tooltipTextKey = "SHARED_TOOLTIP_DESC_ORDERDESK_FARM";
                    break;
                case GoToType.HeavyIndustryOrderDesk:
                    tooltipTextKey = "SHARED_TOOLTIP_DESC_ORDERDESK_HEAVY";
                    break;
                case GoToType.CityOrderDesk:
                    tooltipTextKey = "SHARED_TOOLTIP_DESC_ORDERDESK";
                    break;
                case GoToType.TradingShop :
                    tooltipTextKey = "SHARED_TOOLTIP_DESC_TRADE";
                    break;
            }

            return Singleton<LocalizationMLS>.Instance.GetText(tooltipTextKey, false);
        }

        /// <summary>
        /// Example: needing 5 and holding 5 gives true, which hides the buy button.
        /// </summary>
        private bool IsProductAvailable() =>
            _playerProductAmount >= _tooltipData.ProductAmount;

        private int GetProductBuyoutCost()
        {
            _playerProductAmount = jPlayerProfile.PlayerResources.GetProductCount(_tooltipData.ProductItem.ProductTypeID);

            // Cost is the shortfall times the unit hard price: needing 5, holding 2, HardPrice 10
            // gives 3 × 10 = 30.
            int count = _tooltipData.ProductAmount - _playerProductAmount;

            return _tooltipData.ProductItem.HardPrice * count;
        }

        private void SetTooltipPosition()
        {
            RectTransform rectTransform = (RectTransform) transform;
            Transform targetTransform = _tooltipData.ItemTransform;
            
            // An item left of the screen centre gets the tooltip on its right with the left corner
            // shown; otherwise the tooltip goes on its left.
            if (targetTransform.position.x < Screen.width * 0.5f)
            {
                _leftCorner.SetActive(true);
                _rightCorner.SetActive(false);

                // Pivot x of -0.2 puts the rect's left edge 20% of its width to the right of the
                // item; 1.2 mirrors this to the left.
                rectTransform.pivot = new Vector2(-0.2f, 0.5f);
            }
            else
            {
                _leftCorner.SetActive(false);
                _rightCorner.SetActive(true);
                
                rectTransform.pivot = new Vector2(1.2f, 0.5f);
            }
            
            // Set after the pivot, so the chosen pivot lands on the item.
            transform.position = targetTransform.position;
        }

        /// <summary>
        /// A press on the tooltip closes it; its buttons also hide it through their own handlers.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            HideTooltip();
        }
    }
}
