/*
 * Shows a price on a button and reports clicks. Awake requires at least one of the two text labels
 * and hooks the Button's click to SignalOnButtonClick, which passes this instance to listeners.
 * Setting Price or ShowFreeLabel rewrites every assigned label, and nothing writes the labels
 * before one of those setters runs.
 */
namespace AllaVex.Engine.UI.Components
{
    using System;
    using strange.extensions.signal.impl;
    using TMPro;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    public class PriceButton : MonoBehaviour
    {
        private Button _button;
        [SerializeField]
        private bool _showFreeLabel = true;
        [SerializeField]
        private UnityEngine.UI.Text _priceLabel_Standart;
        [SerializeField]
        private TextMeshProUGUI _priceLabel;
        private int _price;
        public Signal<PriceButton> SignalOnButtonClick = new Signal<PriceButton>();

        protected virtual void Awake()
        {
            if ((this._priceLabel == null) && (this._priceLabel_Standart == null))
            {
                // Throwing here also means the click hook below is never added.
                throw new NullReferenceException("Price Labels are null!");
            }
            this._button = base.GetComponent<UnityEngine.UI.Button>();
            this._button.onClick.AddListener(new UnityAction(this.OnButtonClick));
        }

        protected virtual void OnButtonClick()
        {
            this.SignalOnButtonClick.Dispatch(this);
        }

        private void UpdateLabel()
        {
            // Example: price 0 with the free label on shows the localized FREE_LABEL text; with it
            // off, the label shows "0", and a price of 5 shows "5".
            string str = ((this._price != 0) || !this._showFreeLabel) ? this._price.ToString() : Singleton<LocalizationMLS>.Instance.GetText("FREE_LABEL", false);
            if (this._priceLabel != null)
            {
                // Either label may be missing; each one that is assigned gets the same text.
                this._priceLabel.text = str;
            }
            if (this._priceLabel_Standart != null)
            {
                this._priceLabel_Standart.text = str;
            }
        }

        public bool ShowFreeLabel
        {
            get
            {
                return this._showFreeLabel;
            }
            set
            {
                this._showFreeLabel = value;
                // Refreshes the label even when the value is unchanged.
                this.UpdateLabel();
            }
        }

        public int Price
        {
            get
            {
                return this._price;
            }
            set
            {
                this._price = value;
                this.UpdateLabel();
            }
        }
    }
}
