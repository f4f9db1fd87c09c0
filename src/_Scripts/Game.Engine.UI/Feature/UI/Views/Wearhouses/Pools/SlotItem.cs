/*
 * A pooled UI element that shows one production slot: its product icon, a countdown of the
 * remaining time and the price to skip. InitializeItem binds the slot, sets the complete or
 * producing view, and hooks the icon's press events. If the object is active and the slot is
 * unfinished, it also starts a coroutine that refreshes the texts once a second. When the slot
 * reports finished, the coroutine switches the view and dispatches completion. Clicks and presses
 * leave through signals that carry the slot, and OnPush stops the timer and unhooks the icon
 * before the item returns to the pool.
 */
using System;
using System.Collections;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.Engine.UI.Components;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models;
using TMPro;
using UnityEngine;
using strange.extensions.signal.impl;
using AllaVex.Engine.Utilities;

public class SlotItem : GameObjectPullable
{

    public IProduceSlot CurrentSlot { get; private set; }

    [SerializeField]
    private ProductItem _productIcon;

    [SerializeField]
    private TextMeshProUGUI _remainingTime;

    [SerializeField]
    private TextMeshProUGUI _skipPriceText;

    [SerializeField]
    private GameObject _completeProductView;

    [SerializeField]
    private GameObject _producingProductView;

    private ISkipIntervalsData _skipIntervalsData;

    private Coroutine _timerCoroutine;

    public Signal<IProduceSlot> OnProductionCompleteSignal = new Signal<IProduceSlot>();

    public Signal<IProduceSlot, Vector3> OnCollectClickSignal = new Signal<IProduceSlot, Vector3>();
    public Signal<IProduceSlot> OnSkipProductionClickSignal = new Signal<IProduceSlot>();

    public Signal<ProductItem> OnToolTipShowSignal = new Signal<ProductItem>();
    public Signal OnToolTipHideSignal = new Signal();

    /// <summary>
    /// Throws as soon as any serialized reference is unassigned, so the other methods use these
    /// fields without null checks.
    /// </summary>
    private void Awake()
    {
        if (_productIcon == null)
        {
            throw new NullReferenceException("Product item is null!");
        }

        if (_remainingTime == null)
        {
            throw new NullReferenceException("Remaining time text is null!");
        }

        if (_skipPriceText == null)
        {
            throw new NullReferenceException("Skip price text is null!");
        }

        if (_completeProductView == null)
        {
            throw new NullReferenceException("Complete product game object is null!");
        }

        if (_producingProductView == null)
        {
            throw new NullReferenceException("Producing product game object is null!");
        }
    }

    /// <summary>
    /// Called each time the item is taken from the pool. The icon listeners added here are removed
    /// only in OnPush, so every call should be paired with a push.
    /// </summary>
    public void InitializeItem(IProduceSlot produceSlot, IProductTextureContainer textureContainer, IProductsData productsData, ISkipIntervalsData skipData)
    {
        CurrentSlot = produceSlot;
        _skipIntervalsData = skipData;
        UpdateSlotState();
        // The icon's product and sprite are both looked up by the slot's outgoing products, so
        // they always describe the same item.
        var currentItem = productsData.GetProduct(CurrentSlot.ItemDataIsProducing.OutcomingProducts);
        _productIcon.SetProduct(currentItem, textureContainer.GetProductSprite(CurrentSlot.ItemDataIsProducing.OutcomingProducts));
        _productIcon.OnLongPress.AddListener(OnItemLongPress);
        _productIcon.SignalOnPointerUp.AddListener(OnItemPressEnd);
        // StartCoroutine needs an active object. When the item is inactive or the slot is already
        // finished, no timer runs, so the texts stay unfilled and this item never dispatches
        // completion.
        if (gameObject.activeInHierarchy && !CurrentSlot.IsFinishedProduce)
        {
            _timerCoroutine = StartCoroutine(UpdateTimer());
        }
    }

    private void OnItemLongPress(ProductItem pressedItem)
    {
        OnToolTipShowSignal.Dispatch(pressedItem);
    }

    private void OnItemPressEnd()
    {
        OnToolTipHideSignal.Dispatch();
    }

    /// <summary>
    /// Sends the icon's world position together with the slot.
    /// </summary>
    public void OnCollect()
    {
        OnCollectClickSignal.Dispatch(CurrentSlot, _productIcon.transform.position);
    }

    public void OnSkipButtonClick()
    {
        OnSkipProductionClickSignal.Dispatch(CurrentSlot);
    }

    /// <summary>
    /// Keeps exactly one of the two views active and sets the icon's back state to match the
    /// finished flag.
    /// </summary>
    public void UpdateSlotState()
    {
        if (CurrentSlot.IsFinishedProduce)
        {
            _completeProductView.SetActive(true);
            _productIcon.SetProductBack(true);
            _producingProductView.SetActive(false);
        }
        else
        {
            _completeProductView.SetActive(false);
            _productIcon.SetProductBack(false);
            _producingProductView.SetActive(true);
        }
    }

    /// <summary>
    /// Because this is a do-while loop, the texts are filled once before the first one-second wait,
    /// and the finished flag is checked only after each wait.
    /// </summary>
    private IEnumerator UpdateTimer()
    {
        do
        {
            var timeSpan = TimeSpan.FromSeconds(CurrentSlot.CurrentProducingTime);
            // Hours come from the floored TotalHours, so long times do not wrap into days. For
            // example, 93784 seconds becomes 26 hours, 3 minutes and 4 seconds and shows as
            // "26:03:04".
            _remainingTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", Mathf.FloorToInt((float)timeSpan.TotalHours), timeSpan.Minutes, timeSpan.Seconds);
            // The price is computed from the remaining time truncated to whole seconds. A price of
            // zero shows the localized free label instead of "0".
            var skipPrice = _skipIntervalsData.GetCurrencyForTime((int)CurrentSlot.CurrentProducingTime);
            _skipPriceText.text = skipPrice != 0 ? skipPrice.ToString() : Singleton<LocalizationMLS>.Instance.GetText("FREE_LABEL");
            yield return new WaitForSeconds(1);
        } while (CurrentSlot.IsFinishedProduce == false);
        // The view is switched before the signal is sent, so listeners already see the complete
        // state.
        UpdateSlotState();
        OnProductionCompleteSignal.Dispatch(CurrentSlot);
    }

    /// <summary>
    /// Stops the timer so a pooled item does not keep updating texts or dispatch completion for a
    /// slot it no longer shows.
    /// </summary>
    public override void OnPush()
    {
        if (_timerCoroutine != null)
        {
            StopCoroutine(_timerCoroutine);
            _timerCoroutine = null;
        }
        _productIcon.OnLongPress.RemoveListener(OnItemLongPress);
        _productIcon.SignalOnPointerUp.RemoveListener(OnItemPressEnd);
        base.OnPush();
    }
}
