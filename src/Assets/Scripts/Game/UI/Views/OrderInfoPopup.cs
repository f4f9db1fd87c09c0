/*
 * Popup that describes one order slot of an order desk: a background chosen by business sector,
 * one ProductCountCard per required product, and a send button. Init fills it and plays Show the
 * first time or Shake when it is already shown. Hide and HideImmediatly clear the cards and
 * disable the send button. Sending completes the order through an ad when the owning
 * OrderDeskPanelView reports a watched ad. Otherwise it checks resources, offers the
 * not-enough-resources popup and retries on Ok. It then completes the order on the sector's desk,
 * grants any product award and dispatches fly animations for product, experience and coins.
 * OrderDeskPanelView must be assigned before the send button is used.
 */
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using strange.extensions.mediation.impl;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OrderInfoPopup : View
{
    [SerializeField]
    private Animation _animation;
    [SerializeField]
    private TextMeshProUGUI _shopTitle;
    [SerializeField]
    private Image _bGColourImage;
    [SerializeField]
    private Sprite _bGColourFarmSprite;
    [SerializeField]
    private Sprite _bGColourHeavySprite;
    [SerializeField]
    private Button _sendOrderButton;
    public Button SendOrderButton => _sendOrderButton;

    [SerializeField]
    private ProductCountCard _orderRequirementItemPrefab;

    [SerializeField]
    private ItemContainer _requirementsItemContainer;

    /// <summary>
    /// Records whether the Show animation has played; it decides between Show and Shake in Init and
    /// between Hide and Hided in Hide.
    /// </summary>
    private bool _isCurrentlyShowed;

    #region Private vars

    private IOrderSlot _orderSlot;
    private Id<IBusinessSector> _businessSector;
    private OrderBoxStand _orderBoxStand;

    #endregion

    #region Injects

    [Inject]
    public IPopupManager jPopupManager { get; set; }

    [Inject]
    public IOrderDesks jOrderDesks { get; set; }

    [Inject]
    public IProductTextureContainer jProductTextureContainer { get; set; }

    [Inject]
    public IProductsData jProductsData { get; set; }

    [Inject]
    public IPlayerProfile jPlayerProfile { get; set; }

    [Inject]
    public SignalOnNeedToShowTooltip jSignalOnNeedToShowTooltip { get; set; }

    [Inject]
    public SignalOnNeedToHideTooltip jSignalOnNeedToHideTooltip { get; set; }

    [Inject]
    public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }

    #endregion

    /// <summary>
    /// Jumps straight to the hidden state clip without the Hide transition.
    /// </summary>
    public void HideImmediatly()
    {
        _requirementsItemContainer.ClearCurrentItems();
        _animation.Play(AnimationsList[InfoPopupAnimation.Hided]);
        _isCurrentlyShowed = false;
        _sendOrderButton.interactable = false;
    }

    public void Hide()
    {
        _sendOrderButton.interactable = false;
        _requirementsItemContainer.ClearCurrentItems();

        // The Hide transition plays only when the popup is shown; otherwise it snaps to the hidden
        // state clip.
        if (_isCurrentlyShowed)
        {
            _animation.Play(AnimationsList[InfoPopupAnimation.Hide]);
            _isCurrentlyShowed = false;
        }
        else
        {
            _animation.Play(AnimationsList[InfoPopupAnimation.Hided]);
        }
    }

    /// <summary>
    /// Set by the owning panel; NonSerialized keeps Unity from serializing it.
    /// </summary>
    [NonSerialized]
    public OrderDeskPanelView OrderDeskPanelView;

    public void Init(IOrderSlot orderSlot, string shopTitle, Id<IBusinessSector> businessSector, OrderBoxStand orderBoxStand)
    {
        // Coloring

        _bGColourImage.sprite = (businessSector.Value == (int) BusinessSectorsTypes.Farm 
            ? _bGColourFarmSprite 
            : _bGColourHeavySprite);
        _orderSlot = orderSlot;
        _businessSector = businessSector;
        _orderBoxStand = orderBoxStand;

        // The container is built once from the prefab, then cleared on every Init so cards from
        // the previous slot do not remain.
        if (!_requirementsItemContainer.IsInstantiateed)
        {
            _requirementsItemContainer.InstaniteContainer(_orderRequirementItemPrefab, 0);
        }
        _requirementsItemContainer.ClearCurrentItems();
        // A slot that is waiting for a new order shows no requirement cards.
        if (!orderSlot.IsWaitingNewOrder)
        {
            foreach (var product in _orderSlot.ProductOrderItems)
            {
                // Items that are not ProductCountCard become null through the as cast and are
                // skipped.
                var productItem = _requirementsItemContainer.AddItem() as ProductCountCard;

                if (productItem != null)
                {
                    productItem.Initialize(
                        jProductsData.GetProduct(product.ProductID),
                        jProductTextureContainer.GetProductSprite(product.ProductID),
                        true,
                        jPlayerProfile.PlayerResources.GetProductCount(product.ProductID),
                        product.Count);

                    // Remove-then-add keeps a reused card from holding duplicate listeners.
                    productItem.SignalOnSelected.RemoveListener(OnItemSelect);
                    productItem.SignalOnSelected.AddListener(OnItemSelect);

                    productItem.SignalOnHideTooltip.RemoveListener(OnHideTooltip);
                    productItem.SignalOnHideTooltip.AddListener(OnHideTooltip);

                    productItem.SetSector((BusinessSectorsTypes)businessSector.Value);
                }
            }
        }

        if (!_isCurrentlyShowed)
        {
            _animation.Play(AnimationsList[InfoPopupAnimation.Show]);
            _isCurrentlyShowed = true;
            // The send button is enabled only on the first show; a re-Init while shown only shakes
            // and leaves the button as it is.
            _sendOrderButton.interactable = true;
        }
        else
        {
            _animation.Play(AnimationsList[InfoPopupAnimation.Shake]);
        }

        _shopTitle.text = shopTitle;
    }

    private void OnItemSelect(TooltipData tooltipData)
    {
        jSignalOnNeedToShowTooltip.Dispatch(tooltipData);
    }

    private void OnHideTooltip()
    {
        jSignalOnNeedToHideTooltip.Dispatch();
    }

    public void OnSendOrderButtonClick()
    {
        // A watched ad bypasses the resource check entirely.
        if (OrderDeskPanelView.IsAdWatched)
        {
            CompleteOrderByAd();
            return;
        }

        // Panel interaction stays off while the resources popup is open; Cancel turns it back on.
        OrderDeskPanelView.SetInteractable(false);

        if (!_orderSlot.IsResourcesEnoughForComplete)
        {
            var price = new Price()
            {
                PriceType = PriceType.OnlyResources,
                ProductsPrice = new Dictionary<Id<Product>, int>()
            };

            // The price lists the full required count of every product in the order.
            foreach (var requirement in _orderSlot.ProductOrderItems)
            {
                price.ProductsPrice.Add(requirement.ProductID, requirement.Count);
            }

            jPopupManager.Show(new NotEnoughResourcesPopupSettings(price), result =>
            {
                if (result == PopupResult.Ok)
                {
                    // On Ok the whole method runs again, so if resources are still short the popup
                    // appears again.
                    OnSendOrderButtonClick();
                }
                else
                {
                    OrderDeskPanelView.SetInteractable(true);
                }
            });

            return;
        }

        var orderDesk = jOrderDesks.GetOrderDesk(_businessSector);
        if (orderDesk != null)
        {
            orderDesk.CompleteOrder(_orderSlot.OrderID);

            if (_orderSlot.Awards.Product != null)
            {
                // The product award is added to the player's resources here, and its reward card
                // flies to the warehouse.
                jPlayerProfile.PlayerResources.AddProduct(_orderSlot.Awards.Product.ProductId, _orderSlot.Awards.Product.Count);
                var productRewardCard = _orderBoxStand.RewardProduct;
                jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(productRewardCard.transform.position), FlyDestinationType.Warehouse, productRewardCard.ProductImage.sprite, productRewardCard.CountItemsString);
            }

            jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(_orderBoxStand.RewardExp.transform.position), FlyDestinationType.Experience, null, _orderBoxStand.RewardExp.text);
            jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(_orderBoxStand.RewardCoins.transform.position), FlyDestinationType.SoftCoins, null, _orderBoxStand.RewardCoins.text);

            OrderDeskPanelView.ShowDeliverAnimation = true;
            Hide();
        }
    }

    private void CompleteOrderByAd()
    {
        var orderDesk = jOrderDesks.GetOrderDesk(_businessSector);
        if (orderDesk == null)
        {
            return;
        }

        // The desk receives a callback that calls the owning panel's CancelAdClick.
        orderDesk.CompleteOrderByAd(_orderSlot.OrderID, () => OrderDeskPanelView.CancelAdClick());

        if (_orderSlot.Awards.Product != null)
        {
            jPlayerProfile.PlayerResources.AddProduct(_orderSlot.Awards.Product.ProductId, _orderSlot.Awards.Product.Count);
            var productRewardCard = _orderBoxStand.RewardProduct;
            jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(productRewardCard.transform.position), FlyDestinationType.Warehouse, productRewardCard.ProductImage.sprite, productRewardCard.CountItemsString);
        }

        jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(_orderBoxStand.RewardExp.transform.position), FlyDestinationType.Experience, null, _orderBoxStand.RewardExp.text);
        jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(_orderBoxStand.RewardCoins.transform.position), FlyDestinationType.SoftCoins, null, _orderBoxStand.RewardCoins.text);

        OrderDeskPanelView.ShowDeliverAnimation = true;
        Hide();
    }

    /// <summary>
    /// Clip names played on _animation for each popup state.
    /// </summary>
    private Dictionary<InfoPopupAnimation, string> AnimationsList = new Dictionary<InfoPopupAnimation, string>
    {
        {InfoPopupAnimation.Hide, "InfoPanelHide"},
        {InfoPopupAnimation.Hided, "InfoPanelHided"},
        {InfoPopupAnimation.Show, "InfoPanelShow"},
        {InfoPopupAnimation.Showed, "InfoPanelShowed"},
        {InfoPopupAnimation.Shake, "InfoPanelShake"},
    };

}
