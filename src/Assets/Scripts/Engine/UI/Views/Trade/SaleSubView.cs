/*
 * Builds a sale panel that lists the player's stocked products, lets one be picked, takes a count
 * and a total buy-now price, and dispatches the chosen lot. Show fills the list and subscribes the
 * input handlers, and Hide unsubscribes them. If no sale was confirmed, Hide also reports the lot
 * for CurrentSlot as cancelled. Picking a card resets both inputs. Count changes rescale the total
 * price from a stored per-item price, which price edits keep up to date. The warehouse fill ratio
 * sets the bar and picks the colour of the stock count text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.nano_lib.UI.Extensions;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.Engine.UI.Components;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Trade
{
    public class SaleSubView : UIPanelView
    {
        [Inject]
        public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }
        
        [Inject]
        public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }
        
        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public IProductsData jProductsData { get; set; }

        [Inject]
        public IProductTextureContainer ProductTextureContainer { get; set; }
        
        /// <summary>
        /// Carries the slot, the product, the chosen count and the total price cast to int, in that
        /// order.
        /// </summary>
        public Signal<TradeItemCard, Product, int, int> OnSaleClicked = new Signal<TradeItemCard, Product, int, int>();
        public Signal<TradeItemCard> OnLotCanceledSignal = new Signal<TradeItemCard>();
        
        public SelectableProductCountCard SaleNewItemCard;
        public Button SaleButton;
        public ItemContainer ItemsForSaleContainer;

        public DiscreteCountInput CountDiscreteInput;
        public DiscreteCountInput BuyNowPriceDiscreteInput;

        public TextMeshProUGUI SelectedProductName;
        public HorizontalProgressBar WarehouseProgressBar;
        public TextMeshProUGUI WarehouseText;
        [SerializeField] private Color _redCapacityColor;
        [SerializeField] private Color _greenCapacityColor;
        [SerializeField] private Color _orangeCapacityColor;
        [SerializeField] private Image _selectedItemIcon;

        public LoadingIconView LoadingIconView;

        [SerializeField] private CurrencyObject _currencyObject;
        
        private Product _selectedProduct;
        private SelectableProductCountCard _currentSelectedCard;

        /// <summary>
        /// Reset by Show, set by OnSaleClick and read by Hide to choose between a sale and a
        /// cancel.
        /// </summary>
        private bool _isSaleConfirmed = false;
        /// <summary>
        /// Kept as a float so a total that does not divide evenly by the count keeps its fraction
        /// when the count is changed later.
        /// </summary>
        private float _lastPriceForOneItem;
        /// <summary>
        /// The count seen at the previous count change, used to tell whether the count rose or
        /// fell.
        /// </summary>
        private int _lastCount;

        public TradeItemCard CurrentSlot { get; set; }

        public override void Show()
        {
            base.Show();

            // The container is built once, on the first Show; later openings reuse it and only
            // refresh its cards.
            if (!ItemsForSaleContainer.IsInstantiateed)
            {
                ItemsForSaleContainer.InstaniteContainer(SaleNewItemCard, 0);
            }

            UpdateItemsForSale();

            // Hide removes each of these listeners, so every Show must be followed by Hide before
            // the next Show.
            SaleButton.onClick.AddListener(OnSaleClick);
            CountDiscreteInput.SignalOnDiscreteInputCahnged.AddListener(OnProductCountChanged);
            CountDiscreteInput.SignalOnDiscreteIncremented.AddListener(OnProductCountQuickChanged);

            BuyNowPriceDiscreteInput.SignalOnDiscreteIncremented.AddListener(IncrementPrice);
            BuyNowPriceDiscreteInput.SignalOnDiscreteInputCahnged.AddListener(OnProductPriceChanged);

            _currencyObject.UpdateSoftCurrency(jPlayerProfile.PlayerResources.SoftCurrency);
            _currencyObject.UpdateHardCurrency(jPlayerProfile.PlayerResources.HardCurrency);

            // Each opening starts unconfirmed, so closing it without a sale counts as a cancel.
            _isSaleConfirmed = false;
        }

        public override void Hide()
        {
            SaleButton.onClick.RemoveListener(OnSaleClick);
            CountDiscreteInput.SignalOnDiscreteInputCahnged.RemoveListener(OnProductCountChanged);
            CountDiscreteInput.SignalOnDiscreteIncremented.RemoveListener(OnProductCountQuickChanged);

            BuyNowPriceDiscreteInput.SignalOnDiscreteIncremented.RemoveListener(IncrementPrice);
            BuyNowPriceDiscreteInput.SignalOnDiscreteInputCahnged.RemoveListener(OnProductPriceChanged);

            // OnSaleClick sets the flag before it calls Hide, so a finished sale does not also
            // dispatch a cancel.
            if (!_isSaleConfirmed)
            {
                OnLotCanceledSignal.Dispatch(CurrentSlot);
            }
            
            base.Hide();
        }

        /// <summary>
        /// The delta is ignored; the per-item price is recomputed as total divided by count, so a
        /// total of 30 for 4 items gives 7.5.
        /// </summary>
        private void IncrementPrice(int delta)
        {
            _lastPriceForOneItem = (float) BuyNowPriceDiscreteInput.Value / CountDiscreteInput.Value;
        }

        private void OnProductPriceChanged(DiscreteCountInput discreteCountInput)
        {
            IncrementPrice(0);
        }

        private void OnProductCountQuickChanged(int delta)
        {
            OnProductCountChanged(CountDiscreteInput);
        }

        /// <summary>
        /// Rescales the total price to the new count and moves its bounds to the product's per-item
        /// limits times the count.
        /// </summary>
        private void OnProductCountChanged(DiscreteCountInput discreteCountInput)
        {
            // When the count rises, the upper bound is lifted before Value is set, so the new
            // larger total is not held under the bound left from the smaller count.
            if (_lastCount < discreteCountInput.Value)
            {
                BuyNowPriceDiscreteInput.MaxValue = int.MaxValue;
            }

            // When the count falls, the lower bound is dropped to 0 for the same reason, before
            // the smaller total is set.
            if (_lastCount > discreteCountInput.Value)
            {
                BuyNowPriceDiscreteInput.MinValue = 0;
            }

            _lastCount = discreteCountInput.Value;

            // With a per-item price of 10 and a count of 3 the total becomes 30, and with limits
            // of 5 and 20 the bounds become 15 and 60.
            BuyNowPriceDiscreteInput.Value = Mathf.RoundToInt(_lastPriceForOneItem * discreteCountInput.Value);
            BuyNowPriceDiscreteInput.MaxValue = _selectedProduct.AuctionMaximumPrice * discreteCountInput.Value;
            BuyNowPriceDiscreteInput.MinValue = _selectedProduct.AuctionMinimumPrice * discreteCountInput.Value;
        }

        /// <summary>
        /// Rebuilds the card list from the player's current stock, selects the first card and
        /// refreshes the warehouse display.
        /// </summary>
        private void UpdateItemsForSale()
        {
            SaleButton.interactable = false;
            _selectedItemIcon.sprite = null;

            SelectedProductName.text = "PRODUCT NAME";

            var cards = ItemsForSaleContainer.CurrentItems.Cast<SelectableProductCountCard>();

            foreach (var card in cards)
            {
                // Old cards lose their pointer handler before the container is cleared, so a
                // cleared card no longer changes the selection.
                card.SignalOnPointerDown.RemoveListener(SetCurrentSelecteItem);
            }

            ItemsForSaleContainer.ClearCurrentItems();

            var productsCount = new Dictionary<Product, int>();

            for (var i = 0; i < jPlayerProfile.PlayerResources.GetProductsTypesCount (); i++)
            {
                var productId = jPlayerProfile.PlayerResources.GetProductByIndex (i);

                // Products with zero stock get no card.
                if (productId.Value == 0)
                    continue;
                
                var product = jProductsData.GetProduct(productId.Key);
                
                // Add throws if two indices resolve to the same product.
                productsCount.Add(product, productId.Value);
            }

            // Sorts the stock pairs by quantity, largest first, before the cards are created from
            // them.
            productsCount = productsCount.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

            foreach (var itemsForSale in productsCount)
            {
                var card = (SelectableProductCountCard) ItemsForSaleContainer.AddItem();

                // Removing first keeps a card that is reused by the container from holding the
                // handler twice.
                card.SignalOnPointerDown.RemoveListener(SetCurrentSelecteItem);
                card.SignalOnPointerDown.AddListener(SetCurrentSelecteItem);

                card.Initialize (itemsForSale.Key, ProductTextureContainer.GetProductSprite(itemsForSale.Key.ProductTypeID), 
                    false, itemsForSale.Value);
                AddListenersForTooltips(card);
            }

            // The sale button is enabled only when there is at least one product to sell.
            SaleButton.interactable = productsCount.Count > 0;

            // The previous card is deselected and forgotten before the first new card is selected,
            // which resets the count and price inputs.
            if (_currentSelectedCard != null)
            {
                _currentSelectedCard.OnDeselected();
            }

            _currentSelectedCard = null;

            if (ItemsForSaleContainer.CurrentItems.Count > 0)
            {
                SetCurrentSelecteItem(ItemsForSaleContainer.CurrentItems[0] as SelectableProductCountCard);
            }

            // The fill ratio is stock over capacity in float, so 40 products in a warehouse of 120
            // give about 0.33.
            WarehouseProgressBar.FillAmount = (float)jPlayerProfile.PlayerResources.ProductsCount / jPlayerProfile.PlayerResources.WarehouseCapacity;
            
            SetCurrentCapacityValueColor();
        }

        private void AddListenersForTooltips(SelectableProductCountCard item)
        {
            item.SignalOnSelected.RemoveListener(OnTooltipSelectSignal);
            item.SignalOnSelected.AddListener(OnTooltipSelectSignal);
            item.SignalOnHideTooltip.RemoveListener(OnTooltipHideSignal);
            item.SignalOnHideTooltip.AddListener(OnTooltipHideSignal);
        }

        /// <summary>
        /// For product-item tooltips, the tooltip's go-to action closes this panel; without a sale,
        /// that close dispatches a cancel.
        /// </summary>
        private void OnTooltipSelectSignal(TooltipData tooltipData)
        {
            switch (tooltipData.Type)
            {
                case TooltipType.ProductItems:
                    tooltipData.OnGoToClickAction = Hide;
                    break;
                default: break;
            }

            jSignalOnNeedToShowTooltip.Dispatch(tooltipData);
        }

        private void OnTooltipHideSignal()
        {
            jSignalOnNeedToHideTooltip.Dispatch();
        }

        private void SetCurrentSelecteItem(SelectableProductCountCard saleNewItemCard)
        {
            // Reselecting the current card skips deselecting it, so it stays selected.
            if (_currentSelectedCard != null && _currentSelectedCard != saleNewItemCard)
            {
                _currentSelectedCard.OnDeselected();
            }

            saleNewItemCard.OnSelected();
            
            _currentSelectedCard = saleNewItemCard;

            // Matches the count input, which is set to 1 below.
            _lastCount = 1;

            _selectedProduct = saleNewItemCard.Product;
            int productCount = jPlayerProfile.PlayerResources.GetProductCount(_selectedProduct.ProductTypeID);

            // The upper bound of the count is the stock, capped at 5.
            CountDiscreteInput.Init(1, Mathf.Min(productCount, 5), 1, 1);

            SelectedProductName.text = _selectedProduct.ProductName.ToUpper();

            // The price starts at the product's minimum, and the per-item price is set to the same
            // value so the first count change rescales from it.
            BuyNowPriceDiscreteInput.Init(_selectedProduct.AuctionMinimumPrice, _selectedProduct.AuctionMaximumPrice, 1, _selectedProduct.AuctionMinimumPrice);
            _lastPriceForOneItem = _selectedProduct.AuctionMinimumPrice;

            _selectedItemIcon.sprite = saleNewItemCard.ProductImage.sprite;
        }

        private void OnSaleClick()
        {
            // The button is disabled and the flag is set before dispatching, so the Hide that
            // follows does not also cancel the lot.
            SaleButton.interactable = false;

            _isSaleConfirmed = true;
            OnSaleClicked.Dispatch(CurrentSlot, _selectedProduct, CountDiscreteInput.Value, (int) BuyNowPriceDiscreteInput.Value);
            Hide();
        }
        
        /// <summary>
        /// Below 0.34 the stock count is shown in green, from 0.34 to 0.66 in orange and above 0.66
        /// in red; the ratio of about 0.33 above falls in green.
        /// </summary>
        private void SetCurrentCapacityValueColor()
        {
            if (WarehouseProgressBar.FillAmount < 0.34f)
            {
                WarehouseText.text = string.Format("<color=#{0}>{1}</color>/{2}",
                    ColorUtility.ToHtmlStringRGBA (_greenCapacityColor), 
                    jPlayerProfile.PlayerResources.ProductsCount,
                    jPlayerProfile.PlayerResources.WarehouseCapacity);
            }
                
            else if (WarehouseProgressBar.FillAmount >= 0.34f && WarehouseProgressBar.FillAmount <= 0.66f)
            {
                WarehouseText.text = string.Format("<color=#{0}>{1}</color>/{2}",
                    ColorUtility.ToHtmlStringRGBA (_orangeCapacityColor), 
                    jPlayerProfile.PlayerResources.ProductsCount,
                    jPlayerProfile.PlayerResources.WarehouseCapacity);
            }
            else if (WarehouseProgressBar.FillAmount > 0.66f)
            {
                WarehouseText.text = string.Format("<color=#{0}>{1}</color>/{2}",
                    ColorUtility.ToHtmlStringRGBA (_redCapacityColor), 
                    jPlayerProfile.PlayerResources.ProductsCount,
                    jPlayerProfile.PlayerResources.WarehouseCapacity);
            }
        }
    }
}
