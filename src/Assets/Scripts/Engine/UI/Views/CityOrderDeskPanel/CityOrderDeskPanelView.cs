/*
 * Shows the city order desk panel: its truck views, the soft and hard currency counters, and an
 * optional rewarded-video offer for filling one order. Show hides the HUD currency counters,
 * subscribes to the order, currency, fly-animation and ad signals, checks ad availability, and
 * then fills every truck view from the desk model. Hide removes the order, currency, fly-animation
 * and ad subscriptions and shows the HUD counters again. When an order is sent while the panel is
 * open, a flag is set so that the deliver animation signal fires once the panel's hide effect has
 * finished.
 */
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.GameLogic;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.CityOrderDesk;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel
{
    public class CityOrderDeskPanelView : UIPanelView
    {
        [Inject]
        public ICityOrderDesk jCityOrderDesk { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public StopUIObjectAnimationSignal jStopUIObjectAnimationSignal { get; set; }

        [Inject]
        public SignalOnCityOrderDeskItemClick jSignalOnCityOrderDeskItemClick { get; set; }

        [Inject]
        public SignalShowOrderDeskDeliverAnimation jSignalShowOrderDeskDeliverAnimation { get; set; }

        [Inject]
        public SignalOnCityOrderSended jSignalOnCityOrderSended { get; set; }

        [Inject]
        public SignalOnHardCurrencyStateChanged jSignalOnHardCurrencyStateChanged { get; set; }

        [Inject]
        public SignalOnCityOrdersLoadedSignal jSignalOnCityOrdersLoadedSignal { get; set; }

        [Inject]
        public Assets.Scripts.Engine.ExternalServices.Model.api.IAdsWrapper jAdsWrapper { get; set; }

        /// <summary>
        /// Index i holds the view for the truck whose Position is i + 1, and FillOrders depends on
        /// this order.
        /// </summary>
        [SerializeField] private List<OrderTruckView> _truckViews;
        [SerializeField] private TextCounterEffect _currencySoft;
        [SerializeField] private TextCounterEffect _currencyHard;
        [SerializeField] private GameObject _hudCurrencySoft;
        [SerializeField] private GameObject _hudCurrencyHard;
        [SerializeField] private Button _watchVideoButton;
        [SerializeField] private CityOrderDeskAdView _cityOrderDeskAdView;

        public CityOrderDeskInfoPanel InfoPanel;
        /// <summary>
        /// Cleared on every Show, set by OnOrderSended, and read in HideEffectEnded.
        /// </summary>
        private bool _showDeliverAnimation;

        public List<OrderTruckView> TrackViews
        {
            get { return _truckViews; }
        }

        #region CurrencyLabels

        /// <summary>
        /// Only the SoftCurrency destination refreshes a label here, so the soft counter shows the
        /// profile value once a flying item reaches it; other destination types are ignored.
        /// </summary>
        private void OnStopUIObjectAnimationSignal(FlyDestinationType animationType)
        {
            switch (animationType)
            {
                case FlyDestinationType.SoftCurrency:
                    _currencySoft.text = jPlayerProfile.PlayerResources.SoftCurrency;
                    break;
            }
        }

        #endregion

        #region Ad

        /// <summary>
        /// Hides the offer button so it can't be pressed twice, dispatches the item-click signal
        /// with null as Show does, and opens the ad view in its not-yet-watched state.
        /// </summary>
        public void OnWatchAdButtonClick()
        {
            _watchVideoButton.gameObject.SetActive(false);
            jSignalOnCityOrderDeskItemClick.Dispatch(null);
            _cityOrderDeskAdView.SetAdPanelView(false);
            _cityOrderDeskAdView.Show();
        }

        public void EnableAdVideoClick()
        {
            // When no video is available nothing happens; the outcome of ShowVideo comes back
            // through VideoVatched into VideoWatchedCallback.
            if(jAdsWrapper.IsVideoAdAvailable)
                jAdsWrapper.ShowVideo();
        }

        public void CancelAdClick()
        {
            StartCoroutine(_cityOrderDeskAdView.HidePanelWithDelay());
        }

        private void VideoWatchedCallback(bool result)
        {
            if (result)
            {
                // Uses up one FillOneOrder ad from the profile before switching the ad view to its
                // watched state.
                jPlayerProfile.AdData[AdTypePanel.FillOneOrder].AvailableAdsCount -= 1;
                _cityOrderDeskAdView.SetAdPanelView(true);
            }
            //Если реклама не посмотрена/не доступна, то повторно запрашиваем ее или убираем, если ее не возможно получить
            else
            {
                CheckForAd();
                _cityOrderDeskAdView.Hide();
            }
        }

        private void VideoEnabledCallback(bool result)
        {
            SetVideoButtonStatus();
        }

        private void CheckForAd()
        {
            // A new video is requested only when none is ready; VideoEnabledCallback updates the
            // button again when the wrapper reports back.
            if (!jAdsWrapper.IsVideoAdAvailable)
                jAdsWrapper.RequestEnabledVideo(); 
            SetVideoButtonStatus();
        }

        private void SetVideoButtonStatus()
        {
            bool isVideoAdAvailable = false;
                isVideoAdAvailable = jAdsWrapper.IsVideoAdAvailable;
            // The button is visible only when both conditions hold: for example, with 0 ads left
            // it stays hidden even when a video is ready.
            _watchVideoButton.gameObject.SetActive(jPlayerProfile.AdData[AdTypePanel.FillOneOrder].AvailableAdsCount > 0 && isVideoAdAvailable);
        }

        #endregion

        #region HardMarket

        private void OnHardCurrencyStateChange(int coins)
        {
            // The coins argument is ignored, and the label is read from the profile.
            _currencyHard.text = jPlayerProfile.PlayerResources.HardCurrency;
        }

        #endregion

        public void UpdateCurrencyLabels()
        {
            _currencySoft.text = jPlayerProfile.PlayerResources.SoftCurrency;
            _currencyHard.text = jPlayerProfile.PlayerResources.HardCurrency;
        }

        #region UI

        public override void Show()
        {
            base.Show();

            _hudCurrencySoft.SetActive(false);
            _hudCurrencyHard.SetActive(false);

            // The listeners are added before CheckForAd, so a VideoEnabled reply to its request is
            // handled.
            jSignalOnCityOrderSended.AddListener(OnOrderSended);

            jSignalOnHardCurrencyStateChanged.AddListener(OnHardCurrencyStateChange);
            jSignalOnCityOrdersLoadedSignal.AddListener(OnCityOrdersLoadedSignal);

            jStopUIObjectAnimationSignal.AddListener(OnStopUIObjectAnimationSignal);

            //Настраиваем рекламу
            jAdsWrapper.VideoVatched.AddListener(VideoWatchedCallback);
            jAdsWrapper.VideoEnabled.AddListener(VideoEnabledCallback);
            _cityOrderDeskAdView.Hide();
            _cityOrderDeskAdView.CheckAdAvailability.AddListener(CheckForAd);
            CheckForAd();

            _showDeliverAnimation = false;
            jSignalOnCityOrderDeskItemClick.Dispatch(null);

            // Animation flags left from an earlier opening are cleared first, so that
            // UpdatePanel's FillOrders rebinds every truck view.
            if (_truckViews != null)
            {
                foreach(var truck in _truckViews)
                    truck.IsPlayingAnimationNow = false;
            }
            UpdatePanel();
        }

        private void OnCityOrdersLoadedSignal()
        {
        }

        #endregion

        private void OnOrderSended(IOrderTruck orderTruck)
        {
            // Only records the send; the deliver animation is held until the hide effect ends in
            // HideEffectEnded.
            _showDeliverAnimation = true;
        }

        protected override void HideEffectEnded(ISpecialEffect specialEffect)
        {
            base.HideEffectEnded(specialEffect);

            if (_showDeliverAnimation)
            {
                // The signal fires after base.HideEffectEnded has run, and only if an order was
                // sent during this opening of the panel.
                jSignalShowOrderDeskDeliverAnimation.Dispatch(new Id<IBusinessSector>(1));
            }
        }

        public override void Hide()
        {
            _hudCurrencySoft.SetActive(true);
            _hudCurrencyHard.SetActive(true);
            jSignalOnCityOrderSended.RemoveListener(OnOrderSended);
            jSignalOnHardCurrencyStateChanged.RemoveListener(OnHardCurrencyStateChange);
            jStopUIObjectAnimationSignal.RemoveListener(OnStopUIObjectAnimationSignal);

            jAdsWrapper.VideoVatched.RemoveListener(VideoWatchedCallback);
            jAdsWrapper.VideoEnabled.RemoveListener(VideoEnabledCallback);
            _cityOrderDeskAdView.CheckAdAvailability.RemoveListener(CheckForAd);
            _cityOrderDeskAdView.Hide();
            base.Hide();
        }

        public void UpdatePanel()
        {
            UpdateCurrencyLabels();
            FillOrders();
        }

        private void FillOrders()
        {
            // First pass: every idle view is reset as an empty truck with its level label, and it
            // gets a back reference to this panel so its popups can close the panel.
            for (int i = 0; i < _truckViews.Count; i++)
            {
                if(_truckViews[i].IsPlayingAnimationNow)
                    continue;
                _truckViews[i].Init(null, i + 1);
                _truckViews[i].CityOrderDeskPanelView = this;
                _truckViews[i].SetLevelLabel(i + 1);
            }
            if (jCityOrderDesk.OrderTrucks != null)
            {
                foreach (var truck in jCityOrderDesk.OrderTrucks)
                {
                    // Second pass: Position is 1-based, so a truck with Position 3 fills
                    // _truckViews[2]; views still animating keep their current state in both
                    // passes.
                    if(_truckViews[truck.Value.Position - 1].IsPlayingAnimationNow)
                        continue;
                    _truckViews[truck.Value.Position - 1].Init(truck.Value, truck.Value.Position);
                }
            }
        }
    }
}
