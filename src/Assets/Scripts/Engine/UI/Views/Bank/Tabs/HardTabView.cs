/*
 * A bank tab that lists real-money packs. Show first checks billing support. If billing is
 * supported, it builds the list once and shows the panel. If not, a popup names the store, and on
 * Ok the code authorizes with the social network, waits once for billing support, reloads the
 * billing items and calls Show again to recheck. While a purchase runs, every pack button is
 * disabled, and they are enabled again when any item reports a purchase or when the tab is shown
 * again with the list already built.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.GameLogic.Iap.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.SocialCommunicator.api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace Assets.Scripts.Engine.UI.Views.Bank.Tabs
{
    public class HardTabView : Assets.LanraRa.UI.Core.Views.UIPanelView
    {
        public ItemContainer Container;
        public PremiumItem ItemPrefab;

        [Inject]
        public IBillingsItemsData BillingsItemsData { get; set; }

        [Inject]
        public IIapManager jIapManager { get; set; }

        [Inject]
        public SignalOnHardPackTransaction SignalOnHardPackTransaction { get; set; }

        [Inject]
        public IPopupManager jPopupManager { get; set; }

        [Inject(SocialNetworkCommunicatorTypes.Primary)]
        public ISocialNetworkCommunicator jSocialNetworkCommunicator { get; set; }

        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }

        [Inject]
        public ILocalDataManager jLocalDataManager { get; set; }

        [Inject]
        public IBuildSettings Settings { get; set; }

        [Inject]
        public SignalOnUIAction jSignalOnUIAction { get; set; }

        /// <summary>
        /// Set when a reconnect starts and cleared only in the data-load callback. Popup results
        /// that arrive in between are ignored.
        /// </summary>
        private bool _isWaitForConnect;

        public override void Show()
        {
            if (jIapManager.IsBillingSupported)
            {
                UpdateMonetizationsList(BillingsItemsData);
                base.Show();
            }
            else
            {
                // GameCenter maps to "Game Center". Any other network maps to "Google Play".
                string billingServiceStore = jSocialNetworkCommunicator.SocialNetworkType ==
                                             SocialNetworkName.GameCenter
                    ? "Game Center"
                    : "Google Play";

                jPopupManager.Show(
                    new BillingNotSupportedPopupSettings(billingServiceStore), result =>
                    {
                        if (_isWaitForConnect)
                        {
                            return;
                        }
                        if (result == PopupResult.Ok)
                        {
                            _isWaitForConnect = true;
                            jSocialNetworkCommunicator.Authorize(res =>
                            {
                                // The one-time listener is added before Connect, so a
                                // billing-supported signal raised during Connect is still caught.
                                jIapManager.BillingSupportedSignal.AddOnce(b =>
                                {
                                    BillingsItemsData.LoadData(jServerCommunicator, jLocalDataManager,
                                        (IGameBalanceData data) =>
                                        {
                                            _isWaitForConnect = false;
                                            // Show rechecks IsBillingSupported, so the popup
                                            // appears again if billing is still unavailable.
                                            Show();
                                        });
                                });

                                jIapManager.Connect(Settings.AndroidPublicKey);
                            });
                        }
                    });
            }
        }

        private void UpdateMonetizationsList(IBillingsItemsData billingsItemsData)
        {
            // The list is built only once. Later shows only re-enable the buttons, so items added
            // to BillingsItemsData afterwards are not shown.
            if (Container.IsInstantiateed)
            {
                SetPurchaseButtonStates(true);
                return;
            }

            InitContainer();
            // Packs are sorted by PremiumCoins, smallest first, so icon index i follows pack size.
            var billingItems = billingsItemsData.BillingItems.OrderBy(p => p.PremiumCoins).ToList();
            for (int i = 0; i < billingItems.Count; i++)
            {
                var item = billingItems[i];
                var premiumItem = (PremiumItem) Container.AddItem();
                premiumItem.SetActiveIcon(i);
                string s = item.Price;

                // TrimEnd drops every trailing dot, so "4.99." becomes "4.99".
                if (s.EndsWith("."))
                    s = s.TrimEnd('.');

                // If the price contains any uppercase letter, only the uppercase letters are
                // removed, so "USD 4.99" becomes " 4.99". Otherwise everything except digits, dots
                // and commas is removed, so "$4.99" becomes "4.99". The currency code is shown
                // separately by SetCurrencyCode.
                string priceText = Regex.Replace(s, Regex.IsMatch(s, "[A-Z]") ? @"[A-Z]" : @"[^0-9.,]", string.Empty);
                premiumItem.UpdateItem(priceText, item.PremiumCoins, item.NanoGemsBonus, item,
                    (IBillingsItem billingsItem, bool result) =>
                    {
                        // PremiumItem calls this when billing finishes, so the "Hard_" click event
                        // is logged on completion, not on the tap.
                        jSignalOnUIAction.Dispatch(new UiIteractionInfo(UiActionType.Click, "Hard_" + item.Name,UiElementType.Button, null));
                        SignalOnHardPackTransaction.Dispatch(billingsItem, result);
                    });
                premiumItem.SetCurrencyCode(item.IapProduct.currencyCode);

                // A completed purchase from any pack re-enables every button.
                premiumItem.SignalOnBankItemPurchased.AddListener(ResolveOnBankItemPurchased);
                // A tap on any pack disables every pack's button until a purchase signal or the
                // next Show turns them back on.
                premiumItem.OnPurchaseButtonClickedSignal.AddListener(() => SetPurchaseButtonStates(false));
            }
        }

        private void SetPurchaseButtonStates(bool isEnabled)
        {
            foreach (var o in Container.CurrentItems)
            {
                (o as PremiumItem).PurchaseButtonState = isEnabled;
            }
        }

        private void ResolveOnBankItemPurchased(string s)
        {
            SetPurchaseButtonStates(true);
        }

        private void InitContainer()
        {
            if (Container.IsInstantiateed == false)
            {
                Container.InstaniteContainer(ItemPrefab);
            }
        }
    }
}
