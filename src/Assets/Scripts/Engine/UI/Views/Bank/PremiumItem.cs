/*
 * A bank item for a real-money pack. The string overload of UpdateItem stores the display texts,
 * the model and a completion callback. PurchaseItem then buys through the model as an
 * IBillingsItem and, when billing finishes, calls that callback and dispatches
 * SignalOnBankItemPurchased.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Bank
{
    public class PremiumItem : BankItem
    {
        private Action<IBillingsItem, bool> _onItemPurchased;

        public List<Image> Icons = new List<Image>();

        [SerializeField]
        private TextMeshProUGUI _priceCurrencyCode;

        [SerializeField]
        private TextMeshProUGUI _nanoGemsCount;

        /// <summary>
        /// This overload takes a price string that is already formatted and does not call the base
        /// UpdateItem, so it writes PurchaseCost, PurchaseQuantity and BankItemModel itself. Only
        /// this overload sets _onItemPurchased.
        /// </summary>
        public void UpdateItem(string cost, int quantity, int nanoGems, object itemModel,
            Action<IBillingsItem, bool> onItemPurchased)
        {
            PurchaseCost.text = cost;
            PurchaseQuantity.text = quantity.ToString();
            BankItemModel = itemModel;
            _onItemPurchased = onItemPurchased;

            // A bonus of 50 is shown as "+50".
            _nanoGemsCount.text = "+" + nanoGems;
        }

        /// <summary>
        /// A null or empty code leaves the previous text in place.
        /// </summary>
        public void SetCurrencyCode(string currencyCode)
        {
            if (!string.IsNullOrEmpty(currencyCode))
                _priceCurrencyCode.text = currencyCode;
        }

        public override void UpdateItem(int cost, int quantity, string currencyCode, object itemModel)
        {
            base.UpdateItem(cost, quantity, itemModel);

            if (!string.IsNullOrEmpty(currencyCode))
                _priceCurrencyCode.text = currencyCode;
        }

        /// <summary>
        /// If the model is not an IBillingsItem, clicking does nothing.
        /// </summary>
        protected override void PurchaseItem()
        {
            var billingsItem = BankItemModel as IBillingsItem;

            if (billingsItem != null)
            {
                billingsItem.PurchaseItem(b =>
                {
                    _onItemPurchased(billingsItem, b);
                    // The signal is dispatched whether the billing result b is true or false.
                    SignalOnBankItemPurchased.Dispatch("Buy hard pack " + Quantity);
                });
            }
        }

        /// <summary>
        /// An index at or past Icons.Count leaves every icon as it is. Any other index enables only
        /// the icon at that position, so 1 with three icons shows only the second, and a negative
        /// index disables them all.
        /// </summary>
        public void SetActiveIcon(int index)
        {
            if (index < Icons.Count)
            {
                for (int i = 0; i < Icons.Count; i++)
                {
                    Icons[i].enabled = index == i;
                }
            }
        }
    }
}
