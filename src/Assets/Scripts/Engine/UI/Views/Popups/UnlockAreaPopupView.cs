/*
 * Shows the cost of unlocking an area, meaning a soft-currency amount and a list of required
 * products with the player's current counts, and runs the purchase check when the player confirms.
 * Initialize fills the item container once, stores the price, renders it and arms a one-shot
 * refresh for the next product-state change. Buy checks products first and soft currency second,
 * showing a shortfall popup and stopping at the first failure. Only when both checks pass does it
 * close the popup as confirmed. The _isBuyAvailable flag blocks a second Buy until one of the
 * check paths resets it, and long-pressing a product item raises a tooltip that pointer release
 * hides.
 */
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Popups
{
    public class UnlockAreaPopupView : BasePopupView
    {
        [Inject]
        public SignalShowUnlockAreaPopupPanel jSignalShowUnlockAreaPopupPanel { get; set; }

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public IProductsData jProductsData { get; set; }

        [Inject]
        public IPopupManager jPopupManager { get; set; }

        [Inject]
        public SignalOnUIAction jSignalOnUIAction { get; set; }

        [Inject]
        public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }

        [Inject]
        public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }

        [SerializeField]
        private ItemContainer _container;
        [SerializeField]
        private UnlockAreaPanelItem _prefab;
        [SerializeField]
        private TextMeshProUGUI _costText;
        [SerializeField]
        private Button _confirmButton;

        [Inject]
        public SignalOnProductsStateChanged jSignalOnProductsStateChanged { get; set; }

        private Price _price;
        /// <summary>
        /// Starts true so the first Buy goes through. Buy clears it, and it is set back by the
        /// shortfall paths, the not-enough-resources popup callback, CheckForSoft and
        /// HideUnlockAreaPopupPanel.
        /// </summary>
        private bool _isBuyAvailable = true;

        public Button ConfirmButton
        {
            get { return _confirmButton; }
        }

        public override void Initialize(IPopupSettings settings)
        {
            jSignalShowUnlockAreaPopupPanel.Dispatch();
            // The prefab is registered with the container only on the first Initialize; later
            // openings reuse it, and UpdatePanel just clears and refills the items.
            if (!_container.IsInstantiateed)
            {
                _container.InstaniteContainer(_prefab, 0);
            }
            UnlockAreaPopupSettings cSettings = (UnlockAreaPopupSettings)settings;
            _price = cSettings.Price;
            UpdatePanel(_price);
            // AddOnce runs OnProductsStateChanged for the next dispatch only, so each Initialize
            // arms exactly one refresh.
            jSignalOnProductsStateChanged.AddOnce(OnProductsStateChanged);
        }

        /// <summary>
        /// The changed-products dictionary is not used; the stored _price is redrawn so the items
        /// pick up fresh owned counts.
        /// </summary>
        private void OnProductsStateChanged(Dictionary<Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product>, int> products)
        {
            UpdatePanel(_price);
        }

        public void HideUnlockAreaPopupPanel()
        {
            jSignalOnUIAction.Dispatch(new UiIteractionInfo(UiActionType.Hide, "UnlockAreaPopup", UiElementType.Popup, null));
            // Resetting the flag here lets Buy run the next time the popup opens, even if an
            // earlier Buy left it false.
            _isBuyAvailable = true;
            OnCancelButtonClick();
        }

        public void Buy()
        {
            if (!_isBuyAvailable)
            {
                return;
            }
            _isBuyAvailable = false;
            jSignalOnUIAction.Dispatch(new UiIteractionInfo(UiActionType.Click, "Confirm_UnlockAreaPopup", UiElementType.Button, null));
            // Each check returns false after showing its own popup, so at most one shortfall popup
            // appears per click.
            if(!CheckForProducts()){return;}
            if (!CheckForSoft()){return;}
            OnOkButtonClick();
        }

        private bool CheckForProducts()
        {
            bool result = false;
            // Returns true at once when the price has no product part. Otherwise the loop returns
            // false at the first product the player owns fewer of than required, and returns true
            // only when every entry is covered.
            if(!_price.IsNeedProducts){return true;}
            foreach (KeyValuePair<Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product>, int> pair in _price.ProductsPrice)
            {
                int productCount = jPlayerProfile.PlayerResources.GetProductCount(pair.Key);
                if (productCount < pair.Value)
                {
                    result = false;
                    // If IsEnoughtForBuy rejects the whole price, the resources popup is shown,
                    // and an Ok result redraws the panel. Otherwise the missing amount of this
                    // product is priced in hard currency.
                    if (!jPlayerProfile.PlayerResources.IsEnoughtForBuy(_price))
                    {
                        jPopupManager.Show(new NotEnoughResourcesPopupSettings(_price), (popupResult) =>
                            {if (popupResult == PopupResult.Ok)
                            {
                                UpdatePanel(_price);
                            }
                                _isBuyAvailable = true;
                            });
                    }
                    else
                    {
                        // Example: 5 needed and 2 owned gives a lack of 3. With a HardPrice of 10
                        // the cost is 30, and a player holding 12 hard currency is asked for 18
                        // more.
                        int lack = pair.Value - productCount;
                        int productCost = jProductsData.GetProduct(pair.Key).HardPrice * lack;
                        jPopupManager.Show(new NotEnoughMoneyPopupSettings(PriceType.OnlyHard, productCost - jPlayerProfile.PlayerResources.HardCurrency), null);
                        _isBuyAvailable = true;
                    }
                    return result;
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        private bool CheckForSoft()
        {
            bool result = false;
            if(!_price.IsNeedSoft){return true;}
            // Example: a SoftPrice of 500 against 320 owned gives a lack of 180 for the popup. The
            // flag is reset on both branches below, so a later click can retry.
            if (!jPlayerProfile.PlayerResources.IsEnoughtForBuyOnlyGold(_price))
            {
                int lack = _price.SoftPrice - jPlayerProfile.PlayerResources.SoftCurrency;
                jPopupManager.Show(new NotEnoughMoneyPopupSettings(PriceType.OnlySoft, lack), null);
            }
            else
            {
                result = true;
            }
            _isBuyAvailable = true;
            return result;
        }

        private void UpdatePanel(Price price)
        {
            // Clearing first stops items from stacking when this runs again from Initialize, the
            // product-change signal or the resources popup callback. The cost text is written only
            // when the price has a soft part.
            _container.ClearCurrentItems();
            if (price.IsNeedSoft)
            {
                _costText.text = price.SoftPrice.ToString();
            }
            if (price.IsNeedProducts)
            {
                foreach (KeyValuePair<Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product>, int> pair in price.ProductsPrice)
                {
                    int productCount = jPlayerProfile.PlayerResources.GetProductCount(pair.Key);
                    UnlockAreaPanelItem newPopupPanelProductItem = (UnlockAreaPanelItem)_container.AddItem();
                    // Removing before adding keeps each handler registered at most once if AddItem
                    // returns an item that an earlier pass already wired.
                    newPopupPanelProductItem.SignalOnPointerUp.RemoveListener(OnPointerUp);
                    newPopupPanelProductItem.OnLongPress.RemoveListener(OnItemLongPress);

                    newPopupPanelProductItem.SignalOnPointerUp.AddListener(OnPointerUp);
                    newPopupPanelProductItem.OnLongPress.AddListener(OnItemLongPress);
                    newPopupPanelProductItem.UpdateProduct(jProductsData.GetProduct(pair.Key), jProductTextureContainer.GetProductSprite(pair.Key), productCount, pair.Value);
                }
            }
        }

        private void OnPointerUp()
        {
            jSignalOnNeedToHideTooltip.Dispatch();
        }

        private void OnItemLongPress(UnlockAreaPanelItem pressedItem)
        {
            // The tooltip shows the required amount for the pressed product and anchors to the
            // item's RectTransform, and its go-to action hides this popup.
            jSignalOnNeedToShowTooltip.Dispatch(new TooltipData()
            {
                Type = TooltipType.ProductItems,
                ProductItem = pressedItem.Product,
                ProductAmount = pressedItem.NeededProductAmount,
                OnGoToClickAction = Hide,
                ItemTransform = (RectTransform)pressedItem.transform
            });
        }
    }
}
