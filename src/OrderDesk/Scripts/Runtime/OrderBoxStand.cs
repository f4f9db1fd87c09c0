/*
 * Shows one order slot of a sector's order desk as a box. Init fills the box from an IOrderSlot,
 * the panel calls SetSelected and OnAdWatched as its state changes, and a tap dispatches the slot
 * through SignalOnOrderBoxStandSelected. The box is pooled: OnPop shows it, OnPush clears it with
 * InitEmpty and hides it, and FreeObject returns it to its pool, or destroys it when it has none.
 */
using System;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.OrderDesk;
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;

/// <summary>
/// One order box of a sector's order desk panel: the order's rewards (coins, experience, maybe a product), or an
/// empty box while the slot waits for its next order. A tap selects the order (SignalOnOrderBoxStandSelected);
/// after a watched video the box shows that it can be completed for free.
/// </summary>
public class OrderBoxStand : View, IPullableObject, ICloneable
{
    [SerializeField]
    private GameObject _orderContent;
    [SerializeField]
    private GameObject _waitingOrderContent;
    [SerializeField]
    private GameObject _selectedFrame;
    [SerializeField]
    private GameObject _completeByAdMark;

    public TextMeshProUGUI RewardCoins;
    public TextMeshProUGUI RewardExp;
    public ProductCountCard RewardProduct;

    [Inject] public IProductsData jProductsData { get; set; }
    [Inject] public IProductTextureContainer jProductTextureContainer { get; set; }
    [Inject] public SignalOnOrderBoxStandSelected jSignalOnOrderBoxStandSelected { get; set; }

    private Id<IBusinessSector> _businessSector;

    public OrderDeskPanelView OrderDeskPanelView { get; set; }

    public IOrderSlot OrderSlot { get; private set; }

    public Id<IBusinessSector> BusinessSector
    {
        get { return _businessSector; }
    }

    public void Init(IOrderSlot orderSlot, Id<IBusinessSector> businessSector)
    {
        OrderSlot = orderSlot;
        _businessSector = businessSector;

        // A null slot hides both contents. A slot waiting for its next order shows only the
        // waiting content: IsWaitingNewOrder true gives hasOrder false, so the waiting content is
        // turned on.
        bool hasOrder = orderSlot != null && !orderSlot.IsWaitingNewOrder;
        SetActive(_orderContent, hasOrder);
        SetActive(_waitingOrderContent, orderSlot != null && !hasOrder);

        // Without awards, the reward texts keep whatever they showed before; only the ad mark is
        // turned off.
        if (!hasOrder || orderSlot.Awards == null)
        {
            SetActive(_completeByAdMark, false);
            return;
        }

        if (RewardCoins != null)
        {
            RewardCoins.text = orderSlot.Awards.Coins.ToString();
        }

        if (RewardExp != null)
        {
            RewardExp.text = orderSlot.Awards.Experience.ToString();
        }

        if (RewardProduct != null)
        {
            AwardProduct awardProduct = orderSlot.Awards.Product;
            // The product card shows only when the award names a product id, and the card's count
            // comes from the award.
            bool hasProduct = awardProduct != null && awardProduct.ProductId != null;
            RewardProduct.gameObject.SetActive(hasProduct);
            if (hasProduct)
            {
                Product product = jProductsData.GetProduct(awardProduct.ProductId);
                RewardProduct.Initialize(product, jProductTextureContainer.GetProductSprite(awardProduct.ProductId), true, awardProduct.Count);
            }
        }

        // The panel's ad state is read here, so the panel must be set before Init for the mark to
        // appear; without a panel the mark stays off.
        OnAdWatched(OrderDeskPanelView != null && OrderDeskPanelView.IsAdWatched);
    }

    public void InitEmpty()
    {
        OrderSlot = null;
        SetActive(_orderContent, false);
        SetActive(_waitingOrderContent, false);
        SetActive(_selectedFrame, false);
        SetActive(_completeByAdMark, false);
    }

    public void SetSelected(bool isSelected)
    {
        SetActive(_selectedFrame, isSelected);
    }

    public void OnAdWatched(bool isAdWatched)
    {
        // The mark needs a live order, so a watched video never marks an empty or waiting box.
        SetActive(_completeByAdMark, isAdWatched && OrderSlot != null && !OrderSlot.IsWaitingNewOrder);
    }

    public void OnBoxClick()
    {
        // Empty and waiting boxes ignore taps, so this dispatch only sends a slot that holds an
        // order.
        if (OrderSlot == null || OrderSlot.IsWaitingNewOrder)
        {
            return;
        }

        jSignalOnOrderBoxStandSelected.Dispatch(OrderSlot);
    }

    /// <summary>
    /// Skips fields left unassigned, so a prefab may leave out any of these parts.
    /// </summary>
    private static void SetActive(GameObject target, bool isActive)
    {
        if (target != null)
        {
            target.SetActive(isActive);
        }
    }

    public object Clone()
    {
        return Instantiate(this);
    }

    #region IPullableObject

    public IObjectsPull pullSource { get; set; }

    public void OnPop()
    {
        gameObject.SetActive(true);
        enabled = true;
    }

    public void OnPush()
    {
        // Clearing on push means a box taken back from the pool shows no content and no selection
        // until Init is called.
        InitEmpty();
        gameObject.SetActive(false);
        enabled = false;
    }

    public void FreeObject()
    {
        // Without a pool, the box is destroyed instead.
        if (pullSource != null)
        {
            pullSource.PushInstance(this);
        }
        else
        {
            DestroyObject();
        }
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }

    #endregion
}
