/*
 * A bank item that sells soft currency for hard currency. SetSignals must run before any click
 * reaches PurchaseItem, because PurchaseItem reads the profile, popup manager and UI-action signal
 * that SetSignals stores. A click logs a UI action, then either opens a not-enough-money popup
 * showing the shortfall or dispatches SignalOnPurchaseSoftClick with the item. In SoftTabView,
 * that listener confirms the purchase and calls ConfirmAndPurchase, which buys the bundle and
 * dispatches SignalOnBankItemPurchased.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.SoftCurrencyStore;
using TMPro;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.UI.Views.Bank
{
    public class SoftItem : BankItem
    {
        public SignalOnPurchaseSoftClick SignalOnPurchaseSoftClick = new SignalOnPurchaseSoftClick();

        public List<Image> Icons = new List<Image>();

        protected IPlayerProfile jPlayerProfile { get; set; }

        protected IPopupManager jPopupManager { get; set; }

        protected SignalShowBankPanel jSignalShowBankPanel { get; set; }

        protected SignalOnUIAction jSignalOnUIAction { get; set; }

        /// <summary>
        /// This key is loaded through the sound manager by SoftTabView just before
        /// ConfirmAndPurchase is called.
        /// </summary>
        public string BuySound
        {
            get { return "buy_nano_coins"; }
        }

        /// <summary>
        /// Nothing happens unless the model is an ISoftCurrencyBundle. The purchase signal is
        /// dispatched whatever result value the bundle's callback receives.
        /// </summary>
        public virtual void ConfirmAndPurchase()
        {
            var softItem = BankItemModel as ISoftCurrencyBundle;

            if (softItem != null)
            {
                softItem.BuyBundle(result => { SignalOnBankItemPurchased.Dispatch("Buy soft pack " + Quantity); });
            }
        }

        protected override void PurchaseItem()
        {
            // The model must be an ISoftCurrencyBundle here, because the result of the as cast is
            // dereferenced to build the "Soft_" + title label.
            jSignalOnUIAction.Dispatch(new UiIteractionInfo(UiActionType.Click,"Soft_" + (BankItemModel as ISoftCurrencyBundle).Title,UiElementType.Button, null));
            // With HardCost 50 and a balance of 30, the popup asks for 20 more. A balance exactly
            // equal to the cost goes ahead to the purchase signal.
            if (HardCost > jPlayerProfile.PlayerResources.HardCurrency)
            {
                var settings = new NotEnoughMoneyPopupSettings(PriceType.OnlyHard, HardCost - jPlayerProfile.PlayerResources.HardCurrency);
                jPopupManager.Show(settings);
            }
            else
            {
                SignalOnPurchaseSoftClick.Dispatch(this);
            }
        }

        public void SetSignals(IPlayerProfile _jPlayerProfile, IPopupManager popupManager, SignalShowBankPanel _jSignalShowBankPanel,SignalOnUIAction _jSignalOnUIAction)
        {
            jPlayerProfile = _jPlayerProfile;
            jPopupManager = popupManager;
            jSignalShowBankPanel = _jSignalShowBankPanel;
            jSignalOnUIAction = _jSignalOnUIAction;
        }
        
        /// <summary>
        /// An index at or past Icons.Count changes nothing. Any other index enables only the
        /// matching icon, and a negative index disables all of them.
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
