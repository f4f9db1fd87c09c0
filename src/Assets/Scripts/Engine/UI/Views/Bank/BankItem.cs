using Assets.LanraRa.Utilities.Pulls;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Bank
{
    /// <summary>
    /// A pack of the bank (premium coins for money, nano coins for premium coins): its price, what it gives, and the
    /// purchase button. A press of the button tells the tab (<see cref="OnPurchaseButtonClickedSignal"/>, which holds
    /// the other buttons while the purchase runs) and buys the pack in the derived item's way; the item dispatches
    /// <see cref="SignalOnBankItemPurchased"/> when the purchase has ended.
    /// </summary>
    public abstract class BankItem : GameObjectPullable
    {
        [SerializeField]
        protected TextMeshProUGUI PurchaseCost;

        [SerializeField]
        protected TextMeshProUGUI PurchaseQuantity;

        [SerializeField]
        protected Button PurchaseButton;

        public SignalOnBankItemPurchased SignalOnBankItemPurchased = new SignalOnBankItemPurchased();

        public Signal OnPurchaseButtonClickedSignal = new Signal();

        /// <summary>The model of the pack (an IBillingsItem or an ISoftCurrencyBundle).</summary>
        protected object BankItemModel { get; set; }

        /// <summary>The price of the pack in premium coins.</summary>
        public int HardCost { get; private set; }

        /// <summary>What the pack gives, as shown.</summary>
        public string Quantity
        {
            get { return PurchaseQuantity != null ? PurchaseQuantity.text : string.Empty; }
        }

        public bool PurchaseButtonState
        {
            get { return PurchaseButton == null || PurchaseButton.interactable; }
            set
            {
                if (PurchaseButton != null)
                {
                    PurchaseButton.interactable = value;
                }
            }
        }

        protected virtual void Awake()
        {
            if (PurchaseButton != null)
            {
                PurchaseButton.onClick.AddListener(OnPurchaseButtonClick);
            }
        }

        protected virtual void OnDestroy()
        {
            if (PurchaseButton != null)
            {
                PurchaseButton.onClick.RemoveListener(OnPurchaseButtonClick);
            }
        }

        public virtual void UpdateItem(int cost, int quantity, object itemModel)
        {
            HardCost = cost;
            BankItemModel = itemModel;

            if (PurchaseCost != null)
            {
                PurchaseCost.text = cost.ToString();
            }

            if (PurchaseQuantity != null)
            {
                PurchaseQuantity.text = quantity.ToString();
            }
        }

        public virtual void UpdateItem(int cost, int quantity, string currencyCode, object itemModel)
        {
            UpdateItem(cost, quantity, itemModel);
        }

        public void OnPurchaseButtonClick()
        {
            OnPurchaseButtonClickedSignal.Dispatch();
            PurchaseItem();
        }

        protected abstract void PurchaseItem();
    }
}
