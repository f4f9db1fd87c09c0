/*
 * Shows one truck slot of the city order desk and drives its animation states. Init binds a truck
 * model, or null for a truck that is not yet available, and sets the animation, slots and overlays
 * to match the truck's status. Game-logic signals (trip finished, order sent, new order needed,
 * orders loaded, truck unlocked) are matched to this view by position or ID and start an
 * animation. While an animation plays, IsPlayingAnimationNow is set so that the panel's FillOrders
 * leaves the view alone. When the animation-events receiver reports that an animation has ended,
 * the view clears the flag and rebinds to the desk's current model for its position. The click
 * handlers unlock the truck or skip its trip for hard currency through confirmation popups.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using JetBrains.Annotations;
using AllaVex.Engine.UI;
using AllaVex.GameLogic;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.CityOrderDesk;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine.UI.Extensions;

namespace Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel
{
    public class OrderTruckView : View
    {
        [Inject]
        public SignalOnCityOrdersLoadedSignal jSignalOnCityOrdersLoadedSignal { get; set; }

        [Inject]
        public SignalOnOrderTruckTripFinished jSignalOnOrderTruckTripFinished { get; set; }

        [Inject]
        public SignalOnCityOrderSended jSignalOnCityOrderSended { get; set; }

        [Inject]
        public SignalOnNeedToGetNewOrder jSignalOnNeedToGetNewOrder { get; set; }

        [Inject]
        public SignalOnTruckUnlocked jSignalOnTruckUnlocked { get; set; }

        [Inject]
        public ICityOrderDesk jCityOrderDesk { get; set; }

        [Inject]
        public ISkipIntervalsData jSkipIntervalsData { get; set; }

        [Inject]
        public IPopupManager jPopupManager { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [SerializeField]
        private GameObject _unlockCarElements;

        [SerializeField]
        private TextMeshProUGUI _unlockCarPriceText;

        [SerializeField]
        private GameObject _truckInTripElements;

        [SerializeField]
        private List<TruckSlotView> _truckSlotViews;

        [SerializeField]
        private Animation _truckAnimation;

        [SerializeField]
        private GameObject _truckFront;

        [SerializeField]
        private GameObject _returnOnLevelGameObject;

        [SerializeField]
        private TextMeshProUGUI _returnOnLevelText;

        [SerializeField]
        private TextMeshProUGUI _tripTimeText;

        [SerializeField]
        private TextMeshProUGUI _skipTripTimeText;

        [SerializeField]
        private Button _skipTripTimeButton;

        [SerializeField]
        private HorizontalProgressBar _progressBar;

        [SerializeField]
        private CarAnimationEventsReceiver _carAnimationEventsReceiver;

        /// <summary>
        /// Set by the panel's FillOrders; the not-enough-money popups use it to close the panel.
        /// </summary>
        [NonSerialized]
        public CityOrderDeskPanelView CityOrderDeskPanelView;

        public List<TruckSlotView> TruckSlotViews { get { return _truckSlotViews; } }

        public Button SkipTripTimeButton
        {
            get { return _skipTripTimeButton; }
        }

        /// <summary>
        /// Passed to the skip-trip purchase popup and dispatched whenever any truck's trip
        /// finishes, so an open skip popup learns that its offer no longer applies; its
        /// once-listeners are then removed.
        /// </summary>
        private readonly Signal _signalOnOperationNotActual = new Signal();

        public IOrderTruck CurrentModel { get; private set; }

        /// <summary>
        /// Stays -1 until Init runs; RefreshCachedModel uses it to bind a model that appears later
        /// for this position.
        /// </summary>
        private int _position = -1;

        /// <summary>
        /// Set while the SendOrder, ResultArrived or GetNewOrder animations play, and cleared by
        /// Init with a model and by the animation-end handlers.
        /// </summary>
        public bool IsPlayingAnimationNow { get; set; }

        public enum TruckAnimation
        {
            Standby,
            CarInTrip,
            SendOrder,
            ResultArrived,
            GetNewOrder
        }

        /// <summary>
        /// Each value must match the name of a clip on _truckAnimation, because Play looks clips up
        /// by name.
        /// </summary>
        public Dictionary<TruckAnimation, string> AnimationsNames = new Dictionary<TruckAnimation, string>
        {
            {TruckAnimation.Standby, "Standby"},
            {TruckAnimation.CarInTrip, "CarInTrip"},
            {TruckAnimation.SendOrder, "SendOrder"},
            {TruckAnimation.ResultArrived, "ResultArrived"},
            {TruckAnimation.GetNewOrder, "GetNewOrder"}
        };

        [PostConstruct]
        public void PostConstruct()
        {
            // These subscriptions are made once, after injection, and stay active whether or not
            // the panel is shown.
            jSignalOnOrderTruckTripFinished.AddListener(OnOrderTruckTripFinished);
            jSignalOnCityOrderSended.AddListener(OnOrderHasBeenSended);
            jSignalOnNeedToGetNewOrder.AddListener(OnNeedToGetNewOrder);
            jSignalOnCityOrdersLoadedSignal.AddListener(RefreshCachedModel);
            jSignalOnTruckUnlocked.AddListener(OnTruckUnlocked);

            _carAnimationEventsReceiver.SignalOnShowCarInTripElementsEvent.AddListener(ShowCarInTripElements);
            _carAnimationEventsReceiver.SignalOnHideCarInTripElementsEvent.AddListener(HideCarInTripElements);
            _carAnimationEventsReceiver.SignalOnResultArrivedAnimationEndsEvent.AddListener(OnResultArrivedAnimationEnds);
            _carAnimationEventsReceiver.SignalOnGetNewOrderAnimationEndsEvent.AddListener(OnGetNewOrderAnimationEnds);
        }

        private void OnTruckUnlocked(Id<IOrderTruck> unlockedTruckID)
        {
            // Calls Init again with the same model, so a truck that was Locked now shows the
            // status the model reports after unlocking.
            if (CurrentModel != null && CurrentModel.ID == unlockedTruckID)
            {
                Init(CurrentModel, CurrentModel.Position);
            }
        }

        public void Update()
        {
            // The labels and the bar update only during a trip; every other status keeps what Init
            // set.
            if (CurrentModel == null || CurrentModel.CurrentStatus != TruckStatus.InTrip)
                return;

            _tripTimeText.text = UiUtilities.GetFormattedTimeFromSeconds_H_M_S(CurrentModel.TripTime);
            _skipTripTimeText.text = jSkipIntervalsData.GetCurrencyForTime((int)CurrentModel.TripTime).ToString();
            // Fills the bar by elapsed share: TotalTripTime 100 and TripTime 25 give (100 - 25) /
            // 100 = 0.75.
            _progressBar.FillAmount = (CurrentModel.TotalTripTime - CurrentModel.TripTime)/CurrentModel.TotalTripTime;
            
        }

        private void OnOrderTruckTripFinished(int position)
        {
            if (CurrentModel == null)
                return;

            // The signal fires when any truck finishes, before the position check, so a skip popup
            // opened from any truck is told that its offer no longer applies.
            _signalOnOperationNotActual.Dispatch();
            _signalOnOperationNotActual.RemoveAllOnceListeners();
            if (CurrentModel.Position == position)
            {
                _tripTimeText.text = UiUtilities.GetFormattedTimeFromSeconds_H_M_S(CurrentModel.TripTime);
                _skipTripTimeButton.gameObject.SetActive(false);
                _progressBar.FillAmount = 1;
                // When ResultArrived ends, the receiver calls OnResultArrivedAnimationEnds, which
                // rebinds to the desk's updated model.
                _truckAnimation.Play(AnimationsNames[TruckAnimation.ResultArrived]);
                IsPlayingAnimationNow = true;
            }
        }

        public void ShowCarInTripElements()
        {
            _truckInTripElements.SetActive(true);
            _skipTripTimeButton.gameObject.SetActive(true);
        }

        public void HideCarInTripElements()
        {
            _truckInTripElements.SetActive(false);
        }

        public void RefreshCachedModel()
        {
            // With no model yet, the view binds only if Init has set a position and the desk now
            // holds a truck there; OrderTrucks is keyed by position.
            if (CurrentModel == null)
            {
                if (_position > 0 && jCityOrderDesk.OrderTrucks.ContainsKey(_position))
                    Init(jCityOrderDesk.OrderTrucks[_position], _position);
            }
            else
            {
                // Only the reference is swapped here; nothing is redrawn until the next Init.
                CurrentModel = jCityOrderDesk.OrderTrucks[CurrentModel.Position];
            }
        }


        public void Init([CanBeNull]IOrderTruck orderTruckModel, int position)
        {
            CurrentModel = orderTruckModel;
            _position = position;
            // Every slot view is reset and linked back to this truck before any status-specific
            // setup runs.
            foreach (var orderSlotView in _truckSlotViews)
            {
                orderSlotView.ResetView();
                orderSlotView.ParentOrderTruckView = this;
            }
            if (CurrentModel != null)
            {
                // Binding a model clears the animation flag, so callers must check
                // IsPlayingAnimationNow before calling Init if they want an animation to continue.
                IsPlayingAnimationNow = false;
                _truckFront.SetActive(true);
                _unlockCarElements.SetActive(false);
                _returnOnLevelGameObject.gameObject.SetActive(false);
                switch (CurrentModel.CurrentStatus)
                {
                    case TruckStatus.Standby:
                        //Все слоты свободны
                        _truckAnimation.Play(AnimationsNames[TruckAnimation.Standby]);
                        HideCarInTripElements();
                        // Slot positions are 1-based: a slot with Position 1 goes to
                        // _truckSlotViews[0].
                        foreach (var truckSlot in CurrentModel.TruckSlots)
                            _truckSlotViews[truckSlot.Position - 1].Init(truckSlot);
                        break;

                    case TruckStatus.InTrip:
                        //Машина в пути, слоты заблокированы
                        _truckAnimation.Play(AnimationsNames[TruckAnimation.CarInTrip]);
                        ShowCarInTripElements();
                        break;

                    case TruckStatus.ReturnedWithReward:
                        _truckAnimation.Play(AnimationsNames[TruckAnimation.Standby]);
                        var i = 0;
                        // Rewards fill the slot views in order: the i-th reward goes to slot view
                        // i, whatever its slot position.
                        foreach (var reward in CurrentModel.Rewards)
                        {
                            _truckSlotViews[i].InitWithReward(CurrentModel, reward);
                            i++;
                        }
                        break;
                    case TruckStatus.Locked:
                        HideCarInTripElements();
                        ShowUnlockTruckElements();
                        break;
                }
            }
            else
            {
                // With no model, the truck front is hidden and the "available in level" label is
                // shown instead; SetLevelLabel supplies its text.
                _returnOnLevelGameObject.gameObject.SetActive(true);
                HideCarInTripElements();
                _truckFront.SetActive(false);
            }
        }
        
        private void ShowUnlockTruckElements()
        {
            _unlockCarPriceText.text = CurrentModel.UnlockPremiumPrice.ToString();
            _unlockCarElements.SetActive(true);
        }


        public void SetLevelLabel(int truckIndex)
        {
            // Adds 1 to the level the desk returns: if GetLevelForTruck returns 4, the label ends
            // with "5".
            _returnOnLevelText.text = string.Format("{0} {1}", Singleton<LocalizationMLS>.Instance.GetText("LABEL_WILL_BE_AVAILABLE_IN_LEVEL",false), jCityOrderDesk.GetLevelForTruck(truckIndex) + 1);
        }

        public void OnNeedToGetNewOrder(int position)
        {
            // Only the truck at the matching position reacts.
            if (CurrentModel == null || position != CurrentModel.Position)
                return;
            foreach (var truckSlotView in _truckSlotViews)
            {
                truckSlotView.Init(null);
            }
            // Slots are cleared and a reload is requested first; when GetNewOrder ends,
            // OnGetNewOrderAnimationEnds rebinds to whatever model the desk then holds for this
            // position.
            jCityOrderDesk.ReloadOrdersFromServer();
            _truckAnimation.Play(AnimationsNames[TruckAnimation.GetNewOrder]);
            IsPlayingAnimationNow = true;
        }

        public void OnResultArrivedAnimationEnds()
        {
            IsPlayingAnimationNow = false;
            // The model is read again from the desk by position, so the view picks up the object
            // that has replaced the one it held before.
            Init(jCityOrderDesk.OrderTrucks[CurrentModel.Position], CurrentModel.Position);
        }

        public void OnGetNewOrderAnimationEnds()
        {
            IsPlayingAnimationNow = false;
            Init(jCityOrderDesk.OrderTrucks[CurrentModel.Position], CurrentModel.Position);
        }

        public void OnOrderHasBeenSended(IOrderTruck orderTruck)
        {
            if (orderTruck == null || CurrentModel == null)
                return;

            // Trucks are matched by ID, not by reference.
            if (orderTruck.ID != CurrentModel.ID)
                return;

            // Each slot is rebuilt from its current slot with the ready mark hidden, before the
            // SendOrder animation starts.
            foreach (var truckSlotView in _truckSlotViews)
            {
                truckSlotView.ReadyMark.SetActive(false);
                truckSlotView.Init(truckSlotView.CurrentTruckSlot);
            }
            _truckAnimation.Play(AnimationsNames[TruckAnimation.SendOrder]);
            IsPlayingAnimationNow = true;
        }

        #region OnClick
        public void OnBuyCarButtonClick()
        {
            Price price = new Price { PriceType = PriceType.OnlyHard, HardPrice = CurrentModel.UnlockPremiumPrice };

            if (!jPlayerProfile.PlayerResources.IsEnoughtForBuy(price))
            {
                // The popup is given the shortage: a price of 50 with 30 hard currency shows 20.
                // Confirming it closes the panel.
                jPopupManager.Show(new NotEnoughMoneyPopupSettings(PriceType.OnlyHard, CurrentModel.UnlockPremiumPrice - jPlayerProfile.PlayerResources.HardCurrency),
                    success => { if (success == PopupResult.Ok) { CityOrderDeskPanelView.Hide(); } });
                return;
            }

            jPopupManager.Show(new PurchaseByPremiumPopupSettings(CurrentModel.UnlockPremiumPrice, null), result =>
            {
                if (result == PopupResult.Ok)
                {
                    // This handler calls UnlockCar directly and does not call BuyItem, unlike the
                    // skip handler below.
                    CurrentModel.UnlockCar();
                }
            });
        }
        
        public void OnSkipTruckWaitingButtonClick()
        {
            // The price is worked out from the remaining trip seconds at the moment of the click,
            // and that same price object is the one charged after confirmation.
            int price = jSkipIntervalsData.GetCurrencyForTime((int) CurrentModel.TripTime);
            var priceObj = new Price { PriceType = PriceType.OnlyHard, HardPrice = price};
            if (!jPlayerProfile.PlayerResources.IsEnoughtForBuy(priceObj))
            {
                jPopupManager.Show(new NotEnoughMoneyPopupSettings(PriceType.OnlyHard, price - jPlayerProfile.PlayerResources.HardCurrency),
                    success => { if (success == PopupResult.Ok && CityOrderDeskPanelView != null) { CityOrderDeskPanelView.Hide(); }});
                return;
            }

            // Passing _signalOnOperationNotActual lets the popup learn that the trip has ended
            // while it is still open.
            jPopupManager.Show(new PurchaseByPremiumPopupSettings(price, _signalOnOperationNotActual), result =>
            {
                if (result == PopupResult.Ok)
                {
                    // Currency is taken before SkipOrderWaiting is called; the skip callback does
                    // nothing.
                    jPlayerProfile.PlayerResources.BuyItem(priceObj);
                    CurrentModel.SkipOrderWaiting(() => { });
                }
            });
        }

        #endregion
    }
}
