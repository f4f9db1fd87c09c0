/*
 * Popup that confirms a premium-currency purchase whose price can change while it is open.
 * Initialize reads PurchaseByPremiumPopupSettings, logs a show action and subscribes to skip-price
 * changes. It also subscribes once to an optional operation-not-actual signal, which cancels the
 * popup. Both Show overloads skip showing when the price is zero or below, and the stored callback
 * gets Ok at once. Hide removes both subscriptions. Initialize must run before Show so the price
 * is set.
 */
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using strange.extensions.signal.impl;
using System;
using Assets.LanraRa.UI.Core.Signals;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Popups
{
    public class BuyPopupView : BasePopupView
    {
		#region Injects

		[Inject]
		public SignalOnSkipPriceChanged jSignalOnSkipPriceChanged { get; set; }

		[Inject]
		public SignalOnUIAction jSignalOnUIAction { get; set; }

		[Inject]
		public IHardTutorial jHardTutorial { get; set; }

        #endregion

        [SerializeField]
        private TextMeshProUGUI _countText;
        [SerializeField]
        private Button _yesButton;
        public Button YesButton => _yesButton;

        /// <summary>
        /// Signal taken from the current settings; only its once-listeners are used here.
        /// </summary>
        Signal OnCurrentOperationNotActual;
        string _currentPopupType;

        private int _currentPrice;

        public override void Initialize(IPopupSettings settings)
        {
            var popupSettings = (PurchaseByPremiumPopupSettings)settings;

            _currentPrice = popupSettings.Price;

            jSignalOnUIAction.Dispatch(new UiIteractionInfo(UiActionType.Show, "PremiumBuy", UiElementType.Popup));
            _currentPopupType = "PremiumBuy";
            _countText.text = _currentPrice.ToString();

            // Subscribed on every Initialize and removed in Hide.
            jSignalOnSkipPriceChanged.AddListener(OnSkipPriceChangeEvent);

            // Once-listeners left on the previous settings' signal are detached before the new
            // signal is taken.
            if (OnCurrentOperationNotActual != null)
            {
                OnCurrentOperationNotActual.RemoveAllOnceListeners();
            }

            OnCurrentOperationNotActual = popupSettings.OnOperationNotActualSignal;
            if (OnCurrentOperationNotActual != null)
            {
                OnCurrentOperationNotActual.AddOnce(OnOperationNotActual);
            }
        }

        private void OnSkipPriceChangeEvent(int price)
        {
            _currentPrice = price;
            _countText.text = price.ToString();

            // Before the hard tutorial is completed, a price change only updates the text.
            if (jHardTutorial.IsTutorialCompleted)
            {
                // When the price drops to zero while shown, e.g. 5 to 0, the popup closes with Ok
                // and the callback fires from HideEffectEnded.
                if (Visible && _currentPrice <= 0)
                {
                    CurrentPopupResult = PopupResult.Ok;
                    Hide();
                }
                else
                {
                    // When hidden, CheckForZeroPrice reports Ok straight to the callback if the
                    // price is zero or below.
                    CheckForZeroPrice();
                }
            }
        }

        public override void Show()
        {
            // Clears the callback as the base Show does, so CheckForZeroPrice cannot call a
            // callback left from an earlier show.
            CurrentPopupCallback = null;

            if (CheckForZeroPrice()) return;

            base.Show();
        }

        public override void Hide()
        {
            if (OnCurrentOperationNotActual != null)
            {
                OnCurrentOperationNotActual.RemoveAllOnceListeners();
                OnCurrentOperationNotActual = null;
            }

            jSignalOnSkipPriceChanged.RemoveListener(OnSkipPriceChangeEvent);

            base.Hide();
        }

        public override void Show(Action<PopupResult> callback)
        {
            // The callback is stored before the check so a zero price reports Ok to it;
            // base.Show(callback) then resets the result to Cancel.
            CurrentPopupCallback = callback;

            if (CheckForZeroPrice()) return;

            base.Show(callback);
        }

        /// <summary>
        /// Returns true and reports Ok without calling Hide when the price is zero or below.
        /// </summary>
        private bool CheckForZeroPrice()
        {
            if (_currentPrice <= 0)
            {
                CurrentPopupResult = PopupResult.Ok;
                if (CurrentPopupCallback != null)
                {
                    CurrentPopupCallback(CurrentPopupResult);
                }
                return true;
            }
            return false;
        }

        public void OnConfirmPressed()
        {
            jSignalOnUIAction.Dispatch(new UiIteractionInfo(UiActionType.Click, "Confirm_" + _currentPopupType, UiElementType.Button));

            OnOkButtonClick();
        }

        public void OnCancelPressed()
        {
            // A cancel click is logged only while the popup is visible.
            if (Visible)
                jSignalOnUIAction.Dispatch(new UiIteractionInfo(UiActionType.Click, "Cancel_" + _currentPopupType, UiElementType.Button));

            OnCancelButtonClick();
        }

        private void OnOperationNotActual()
        {
            CurrentPopupResult = PopupResult.Cancel;
            Hide();
        }
    }
}
