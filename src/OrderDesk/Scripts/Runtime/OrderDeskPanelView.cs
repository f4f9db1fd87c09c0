/*
 * Builds and drives the order desk panel for the sector in BusinessSector. UpdatePanel fetches
 * that sector's desk, stamps each slot with its native position and sorts the slots through
 * IndexesAndPositionsDependency. It then fills both the pooled box container and the fixed
 * left/right animation boxes, and picks one order for the info popup. Show subscribes to order,
 * rejection and ad signals, and Hide removes the same listeners, so the two must stay paired. When
 * an order is sent or rejected, MoveBoxAway rotates the position map and dispatches a conveyor
 * move; when the conveyor reports it has ended, the belt is stopped and the panel is rebuilt.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.ExternalServices.Model.api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.Engine.UI.UIAnimations;
using UnityEngine;
using UnityEngine.UI;
using System;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;

public class OrderDeskPanelView : UIPanelView
{
    /// <summary>
    /// Only its interactable flag is toggled, through SetInteractable.
    /// </summary>
    [SerializeField] private CanvasGroup _canvasGroup;
    /// <summary>
    /// Shown by Show only when BusinessSector is the Farm sector, hidden for every other sector.
    /// </summary>
    [SerializeField] private Image _background;

    /// <summary>
    /// Prefab used to instantiate the container lazily on the first UpdatePanel call.
    /// </summary>
    [SerializeField] private OrderBoxStand _orderBoxStandPrefab;
    /// <summary>
    /// Holds the boxes built by UpdatePanel. GetOrderBoxStandByProduct, GetUncompletedOrder and
    /// MoveBoxAway hard-cast every item, so each item must be an OrderBoxStand.
    /// </summary>
    [SerializeField] private ItemContainer _orderBoxesItemsContainer;
    [SerializeField] private OrderInfoPopup _orderInfoPopup;
    [SerializeField] private OrderDeskAdView _orderDeskAdView;

    [SerializeField] private Button _watchVideoButton;

    //For info where we have animation. Not the best, but works without big changes
    [SerializeField] private OrderBoxStand _l1Box;
    [SerializeField] private OrderBoxStand _l2Box;
    [SerializeField] private OrderBoxStand _l3Box;
    [SerializeField] private OrderBoxStand _l4Box;

    /// <summary>
    /// Each slot index drives one left/right pair: 0 drives r1 and l4, 1 drives r2 and l3, 2 drives
    /// l2 and r3, and 3 drives l1 and r4. UpdatePanel and MoveBoxAway use the same mapping.
    /// </summary>
    [SerializeField] private OrderBoxStand _r1Box;
    [SerializeField] private OrderBoxStand _r2Box;
    [SerializeField] private OrderBoxStand _r3Box;
    [SerializeField] private OrderBoxStand _r4Box;

    /// <summary>
    /// Null means the next UpdatePanel auto-selects the first slot that is not waiting for a new
    /// order.
    /// </summary>
    private Id<IOrderSlot> _currentSelectedOrderID;
    private IOrderDesk _targetOrderDesk;
    
    /// <summary>
    /// Reset to false in Show and set to true when an order is sent; HideEffectEnded reads it to
    /// decide on the deliver animation.
    /// </summary>
    public bool ShowDeliverAnimation = false;
    
    private bool _isAdWatched = false;

    //Key is Dictioanry Position, Value is OrderSlotsDictionary NativePosition. Dictionary Position moves together order boxes for animation purpose.
    private Dictionary<int, int> IndexesAndPositionsDependency = new Dictionary<int, int>()
    {
        {0, 0},
        {1, 1},
        {2, 2},
        {3, 3},
    };
    
    /// <summary>
    /// Injected dependencies. BusinessSector below must be set before Show, because it keys every
    /// desk lookup.
    /// </summary>
    [Inject] public IDebug jDebug { get; set; }
    
    [Inject] public IOrderDesks jOrderDesks { get; set; }
    [Inject] public IPlayerProfile jPlayerProfile { get; set; }
    [Inject] public IHardTutorial jHardTutorial { get; set; }
    [Inject] public SignalShowOrderDeskDeliverAnimation jSignalShowOrderDeskDeliverAnimation { get; set; }
    [Inject] public SignalOnOrderBoxStandSelected jSignalOnOrderBoxStandSelected { get; set; }
    [Inject] public SignalStartMoveConveer jSignalStartMoveConveer { get; set; }
    [Inject] public SignalOnSectorsOrderSended jSignalOnSectorsOrderSended { get; set; }
    [Inject] public SignalOnOrderRejected jSignalOnOrderRejected { get; set; }
    [Inject] public SignalOnSkipOrderWaiting jSignalOnSkipOrderWaiting { get; set; }
    [Inject] public SignalOnOrderReady jSignalOnOrderReady { get; set; }
    [Inject] public IAdsWrapper jAdsWrapper { get; set; }
    [Inject] public SignalOnConveerEndedMove jSignalOnConveerEndedMove { get; set; }
    
    public Id<IBusinessSector> BusinessSector { get; set; }
    
    //This method doesn't work in situations when we have two or more boxes with same products. Old method, based first box found with required product
    public OrderBoxStand GetOrderBoxStandByProduct(Id<Product> productId)
    {
        //Find first box who meet requerement
        foreach (var orderBoxStand in _orderBoxesItemsContainer.CurrentItems)
        {
            // A hard cast, so a non-box item in the container throws here.
            OrderBoxStand boxStand = (OrderBoxStand)orderBoxStand;

            // Matches on the reward product's type ID, so the first box in container order wins.
            if (boxStand.RewardProduct.Product.ProductTypeID == productId)
            {
                return boxStand;
            }
        }
        
        return null;
    }

    public OrderInfoPopup OrderInfoPopup
    {
        get { return _orderInfoPopup; }
    }

    /// <summary>
    /// The setter forwards the value to every box each time it is assigned, even when the value
    /// does not change.
    /// </summary>
    public bool IsAdWatched
    {
        get { return _isAdWatched; }
        set
        {
            _isAdWatched = value;
            OnAdWatched(_isAdWatched);
        }
    }

    /// <summary>
    /// Registers these two listeners once for the view's lifetime, and Hide does not remove them.
    /// It also gives the popup its back-reference to this panel.
    /// </summary>
    [PostConstruct]
    public void PostCostruct()
    {
        jSignalOnOrderBoxStandSelected.AddListener(OnOrderBoxStandSelected);
        jSignalOnConveerEndedMove.AddListener(OnConveerEndedMove);
        _orderInfoPopup.OrderDeskPanelView = this;
    }

    private void OnOrderBoxStandSelected(IOrderSlot orderSlot)
    {
        // Storing the ID before UpdatePanel(true) keeps the selection, because isSelect true skips
        // the reset.
        _currentSelectedOrderID = orderSlot.OrderID;

        UpdatePanel(true);
    }

    private void OnAdWatched(bool isAdWatched)
    {
        List<IPullableObject> items = _orderBoxesItemsContainer.CurrentItems;
        for (int i = 0; i < items.Count; i++)
        {
            // The soft cast skips any item that is not an OrderBoxStand rather than throwing.
            OrderBoxStand orderBoxStand = items[i] as OrderBoxStand;
            if (orderBoxStand != null)
            {
                orderBoxStand.OnAdWatched(isAdWatched);
            }
        }
    }

    /// <summary>
    /// Returns the first box, in container order, whose slot lacks stock to complete; returns null
    /// when every slot has enough or there are no boxes.
    /// </summary>
    public OrderBoxStand GetUncompletedOrder()
    {
        foreach (var orderBoxStand in _orderBoxesItemsContainer.CurrentItems)
        {
            OrderBoxStand boxStand = (OrderBoxStand)orderBoxStand;

            // если на складе не хватает что-то из ресурсов заказа
            if (!boxStand.OrderSlot.IsResourcesEnoughForComplete)
            {
                return boxStand;
            }
        }
        
        return null;
    }

    public void SetInteractable(bool isInteractable)
    {
        _canvasGroup.interactable = isInteractable;
    }

    /// <summary>
    /// Rebuilds every box from the desk's current slots. With isSelect false the selection is
    /// cleared, so the first non-waiting slot becomes selected.
    /// </summary>
    public void UpdatePanel(bool  isSelect = false)
    {
        if (_orderBoxesItemsContainer.IsInstantiateed == false)
        {
            // Created with zero pre-made items; AddItem supplies boxes on demand.
            _orderBoxesItemsContainer.InstaniteContainer(_orderBoxStandPrefab, 0);
        }
        
        if (isSelect == false)
        {
            _currentSelectedOrderID = null;
        }
        
        // Clears the previous boxes, so each call rebuilds the container from scratch.
        _orderBoxesItemsContainer.ClearCurrentItems();

        _targetOrderDesk = jOrderDesks.GetOrderDesk(BusinessSector);

        //Сохраняем нативные позиции заказов в диалоговом окне
        int i = 0;
        // Native positions follow the dictionary's enumeration order; for example, three slots get
        // 0, 1 and 2.
        foreach (var orderKeyValue in _targetOrderDesk.OrderSlotsDictionary)
        {
            orderKeyValue.Value.Position = i;
            i++;
        }

        // Sorts by mapped position. With the map {0:2,1:3,2:0,3:1}, the slot at native position 2
        // maps to 0 and comes first. The map only has keys 0 to 3.
        var slots = _targetOrderDesk.OrderSlotsDictionary
            .OrderBy(slot => IndexesAndPositionsDependency[slot.Value.Position])
            .ToList();

        // At most four slots are shown. For an index with no slot, its animation-box pair is set
        // empty and no container item is added.
        for (int j = 0; j < 4; j++)
        {
            if (j >= slots.Count)
            {
                switch (j)
                {
                    case 0:
                        _r1Box.InitEmpty();
                        _l4Box.InitEmpty();
                        break;
                    case 1:
                        _r2Box.InitEmpty();
                        _l3Box.InitEmpty();
                        break;
                    case 2:
                        _l2Box.InitEmpty();
                        _r3Box.InitEmpty();
                        break;
                    case 3:
                        _l1Box.InitEmpty();
                        _r4Box.InitEmpty();
                        break;
                    default:
                        jDebug.Log($"Warning: orders count more than 4, that's not good, check balance please");
                        break;
                }
                
                continue;
            }
            
            // Only slots that exist get a container box, so container index j lines up with the
            // sorted slot j.
            var orderBoxStand = (OrderBoxStand) _orderBoxesItemsContainer.AddItem();

            orderBoxStand.OrderDeskPanelView = this;
            orderBoxStand.Init(slots[j].Value, BusinessSector);

            switch (j)
            {
                case 0:
                    _r1Box.Init(slots[j].Value, BusinessSector);
                    _l4Box.Init(slots[j].Value, BusinessSector);
                    break;
                case 1:
                    _r2Box.Init(slots[j].Value, BusinessSector);
                    _l3Box.Init(slots[j].Value, BusinessSector);
                    break;
                case 2:
                    _l2Box.Init(slots[j].Value, BusinessSector);
                    _r3Box.Init(slots[j].Value, BusinessSector);
                    break;
                case 3:
                    _l1Box.Init(slots[j].Value, BusinessSector);
                    _r4Box.Init(slots[j].Value, BusinessSector);
                    break;
                default:
                    jDebug.Log($"Warning: orders count more than 4, that's not good, check balance please");
                    break;
            }
            
            // Auto-selection takes the first slot in sorted order that is not waiting.
            if (_currentSelectedOrderID == null)
            {
                if (slots[j].Value.IsWaitingNewOrder == false)
                {
                    _currentSelectedOrderID = slots[j].Value.OrderID;
                }
            }

            // A selected slot that is waiting for a new order gets no SetSelected call and no
            // popup init.
            if (slots[j].Value.OrderID == _currentSelectedOrderID)
            {
                if (slots[j].Value.IsWaitingNewOrder == false)
                {
                    // The popup's title comes from OrderDeskInfo, built from the same slot.
                    var orderInfo = new OrderDeskInfo(slots[j].Value);
                    _orderInfoPopup.Init(slots[j].Value, orderInfo.OrderName, BusinessSector, orderBoxStand);                    
                    orderBoxStand.SetSelected(true);
                }
            }
            else
            {
                orderBoxStand.SetSelected(false);
            }
        }
    }

    /// <summary>
    /// Clears the selection, so reopening starts with auto-selection.
    /// </summary>
    public void OnCloseButtonClick()
    {
        _orderInfoPopup.HideImmediatly();
        _currentSelectedOrderID = null;

        Hide();
    }

    /// <summary>
    /// Swaps the watch button for the ad view. SetAdPanelView(false) is the state that
    /// VideoWatchedCallback switches to true after a successful view.
    /// </summary>
    public void OnWatchAdButtonClick()
    {
        _watchVideoButton.gameObject.SetActive(false);
        _orderDeskAdView.SetAdPanelView(false);
        _orderDeskAdView.Show();
    }

    /// <summary>
    /// Does nothing when no video is available.
    /// </summary>
    public void EnableAdVideoClick()
    {
        if (jAdsWrapper.IsVideoAdAvailable)
        {
            jAdsWrapper.ShowVideo();
            return;
        }
    }

    public void CancelAdClick()
    {
        // The coroutine runs on this view, so the delayed hide depends on this object staying
        // active.
        StartCoroutine(_orderDeskAdView.HidePanelWithDelay());
    }

    /// <summary>
    /// Success spends one FillOneOrder ad from the profile and switches the ad view's state.
    /// Failure re-checks availability and closes the ad view.
    /// </summary>
    private void VideoWatchedCallback(bool result)
    {
        if (result)
        {
            jPlayerProfile.AdData[AdTypePanel.FillOneOrder].AvailableAdsCount--;
            _orderDeskAdView.SetAdPanelView(true);
            
        }
        else
        {
            CheckForAd();
            _orderDeskAdView.Hide();
        }
    }

    private void VideoEnabledCallback(bool result)
    {
        SetVideoButtonStatus();
    }

    /// <summary>
    /// Requests a video when none is ready, then sets the button from current availability. The
    /// later VideoEnabled callback refreshes the button again.
    /// </summary>
    private void CheckForAd()
    {
        if (jAdsWrapper.IsVideoAdAvailable == false)
        {
            jAdsWrapper.RequestEnabledVideo();
        }

        SetVideoButtonStatus();
    }

    private void SetVideoButtonStatus()
    {
        var isInstanceAvailable = false;
        
        isInstanceAvailable = jAdsWrapper.IsVideoAdAvailable;
        
        // Visible only when ads remain and a video is ready; with a count of 0 the button hides
        // whatever the availability.
        _watchVideoButton.gameObject.SetActive(jPlayerProfile.AdData[AdTypePanel.FillOneOrder].AvailableAdsCount <= 0 ? false : isInstanceAvailable);
    }

    /// <summary>
    /// Resets the deliver flag and stops the belt. It then subscribes to the signals Hide
    /// unsubscribes from and checks ads before building the boxes.
    /// </summary>
    public override void Show()
    {
        base.Show();

        if (BusinessSector == BusinessSectorExtensions.GetBusinessSectorId(BusinessSectorsTypes.Farm))
        {
            _background.gameObject.SetActive(true);
        }
        else
        {
            _background.gameObject.SetActive(false);
        }

        ShowDeliverAnimation = false;
        
        jSignalStartMoveConveer.Dispatch(-1 /*Don’t move the conveyor belt*/);
        jSignalOnOrderRejected.AddListener(OnOrderRejected);
        // These signals carry a slot ID, so they bind to the overload that ignores it and rebuilds
        // with no selection.
        jSignalOnSkipOrderWaiting.AddListener(UpdatePanel);
        jSignalOnOrderReady.AddListener(UpdatePanel);
        jSignalOnSectorsOrderSended.AddListener(OnSectorsOrderSended);
        jAdsWrapper.VideoVatched.AddListener(VideoWatchedCallback);
        jAdsWrapper.VideoEnabled.AddListener(VideoEnabledCallback);
        
        _orderDeskAdView.Hide();
        _orderDeskAdView.CheckAdAvailability.AddListener(CheckForAd);
        
        CheckForAd();
        UpdatePanel();
    }

    /// <summary>
    /// Marks the order as sent so that the hide effect can trigger the deliver animation. It then
    /// moves the box away and re-enables input.
    /// </summary>
    public void OnSectorsOrderSended(IOrderSlot orderSlot, Id<IBusinessSector> sectorID)
    {
        ShowDeliverAnimation = true;
        
        MoveBoxAway(orderSlot);
        SetInteractable(true);
    }

    private void OnOrderRejected(IOrderSlot orderSlot, Id<IBusinessSector> sector)
    {
        MoveBoxAway(orderSlot);
        _orderInfoPopup.Hide();
        SetInteractable(true);
    }

    /// <summary>
    /// Finds the container box for the slot, deselects it and re-inits its animation pair. It then
    /// dispatches a conveyor move. With four boxes it also rotates the position map, so the next
    /// UpdatePanel lists slots in the moved order.
    /// </summary>
    public void MoveBoxAway(IOrderSlot orderSlot)
    {
        // Stays -1 when no box matches. The switch then takes its logging default, and the
        // conveyor dispatch sees -1 or 4.
        int index = -1;
        for (int i = 0; i < _orderBoxesItemsContainer.CurrentItems.Count; i++)
        {
            OrderBoxStand orderBoxStand = (OrderBoxStand) _orderBoxesItemsContainer.CurrentItems[i];
            if (orderBoxStand.OrderSlot.OrderID == orderSlot.OrderID)
            {
                orderBoxStand.SetSelected(false);
                index = i;
                break;
            }
        }
        
        //Нельзя взять сущность OrderSlot напрямую из signal потому что она будет отличаться от той что лежит под индексом index, потому что те могут быть в состоянии ожидания. А по оригинальному принципу работает отображение здесь: _orderBoxesItemsContainer.CurrentItems
        var orderSlotTest = jOrderDesks.OrderDesksDictionary[BusinessSector.Value].OrderSlotsDictionary[orderSlot.ServerPosition];
        
        // Обновляем нужную коробку;
        switch (index)
        {
            // Re-inits the same animation pair that UpdatePanel bound to this index, now with the
            // desk's current slot for that server position.
            case 0:
                _r1Box.Init(orderSlotTest, BusinessSector);
                _l4Box.Init(orderSlotTest, BusinessSector);
                break;
            case 1:
                _r2Box.Init(orderSlotTest, BusinessSector);
                _l3Box.Init(orderSlotTest, BusinessSector);
                break;
            case 2:
                _l2Box.Init(orderSlotTest, BusinessSector);
                _r3Box.Init(orderSlotTest, BusinessSector);
                break;
            case 3:
                _l1Box.Init(orderSlotTest, BusinessSector);
                _r4Box.Init(orderSlotTest, BusinessSector);
                break;
            default:
                jDebug.Log($"Warning: orders count more than 4, that's not good, check balance please");
                break;
        }
        
        //Анимация движения конветера
        if (_orderBoxesItemsContainer.CurrentItems.Count < 4)
        {
            //Лучшая симметрия для 2х коробок
            jSignalStartMoveConveer.Dispatch(index >= 2 ? 5 : 4);
        }
        else
        {
            // With four boxes, an index of 0 or 1 rotates positions back by index+1, and otherwise
            // they rotate forward by count-index, both wrapping at count. For example, index 1
            // turns {0:0,1:1,2:2,3:3} into {0:2,1:3,2:0,3:1}, and index 3 turns it into
            // {0:1,1:2,2:3,3:0}.
            if (index < _orderBoxesItemsContainer.CurrentItems.Count / 2)
            {
                int numberForAnimation = index + 1;
                for (int i = 0; i < _orderBoxesItemsContainer.CurrentItems.Count; i++)
                {
                    int positionSub = IndexesAndPositionsDependency[i] - numberForAnimation;

                    if (positionSub < 0)
                    {
                        positionSub += _orderBoxesItemsContainer.CurrentItems.Count;
                    }

                    IndexesAndPositionsDependency[i] = positionSub;
                }
            }
            else
            {
                int numberForAnimation = _orderBoxesItemsContainer.CurrentItems.Count - index;
                for (int i = 0; i < _orderBoxesItemsContainer.CurrentItems.Count; i++)
                {
                    int positionAdd = IndexesAndPositionsDependency[i] + numberForAnimation;

                    if (positionAdd >= _orderBoxesItemsContainer.CurrentItems.Count)
                    {
                        positionAdd -= _orderBoxesItemsContainer.CurrentItems.Count;
                    }

                    IndexesAndPositionsDependency[i] = positionAdd;
                }
            }

            // Sends the removed box's index as the move to play.
            jSignalStartMoveConveer.Dispatch(index);
        }
    }

    /// <summary>
    /// Stops the belt with -1, then rebuilds. UpdatePanel now sorts through the rotated map.
    /// </summary>
    private void OnConveerEndedMove()
    {
        jSignalStartMoveConveer.Dispatch(-1 /*Don’t move the conveyor belt*/);
        
        UpdatePanel();
    }

    /// <summary>
    /// Removes exactly the listeners Show added, closes the ad view and popup, and clears the
    /// selection before the base hide.
    /// </summary>
    public override void Hide()
    {
        jSignalOnOrderRejected.RemoveListener(OnOrderRejected);
        jSignalOnSkipOrderWaiting.RemoveListener(UpdatePanel);
        jSignalOnOrderReady.RemoveListener(UpdatePanel);
        jSignalOnSectorsOrderSended.RemoveListener(OnSectorsOrderSended);
        jAdsWrapper.VideoVatched.RemoveListener(VideoWatchedCallback);
        jAdsWrapper.VideoEnabled.RemoveListener(VideoEnabledCallback);
        _orderDeskAdView.CheckAdAvailability.RemoveListener(CheckForAd);
        
        _orderDeskAdView.Hide();
        
        _orderInfoPopup.HideImmediatly();
        _currentSelectedOrderID = null;
        
        base.Hide();
    }

    /// <summary>
    /// Adapter so that slot-ID signals can trigger a full rebuild.
    /// </summary>
    private void UpdatePanel(Id<IOrderSlot> slotID)
    {
        UpdatePanel();
    }

    /// <summary>
    /// Runs after the hide effect finishes. It dispatches the deliver animation only when an order
    /// was sent while the panel was open and the hard tutorial is completed.
    /// </summary>
    protected override void HideEffectEnded(ISpecialEffect specialEffect)
    {
        base.HideEffectEnded(specialEffect);

        if (ShowDeliverAnimation)
        {
            if (jHardTutorial.IsTutorialCompleted)
            {
                jSignalShowOrderDeskDeliverAnimation.Dispatch(BusinessSector);
            }
        }
    }
}
