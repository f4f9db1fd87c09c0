/*
 * A bank tab that lists soft currency bundles bought with hard currency. Show builds the list
 * once, sorted by hard price, and then shows the panel. Each SoftItem receives the injected
 * collaborators through SetSignals. A click that passes the item's balance check reaches
 * ResolveOnPurchaseSoftClick, which asks for confirmation with the price and, on Ok, plays the buy
 * sound and calls ConfirmAndPurchase.
 */
using System.Linq;
using Assets.LanraRa.SoundManager;
using Assets.LanraRa.UI.Core.Components;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.SoftCurrencyStore;

namespace Assets.Scripts.Engine.UI.Views.Bank.Tabs
{
    public class SoftTabView : Assets.LanraRa.UI.Core.Views.UIPanelView
    {
        public ItemContainer Container;
        /// <summary>
        /// The prefab is typed as BankItem, but every added item is cast to SoftItem, so the prefab
        /// must carry a SoftItem.
        /// </summary>
        public BankItem ItemPrefab;

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public ISoftCurrencyBundlesData jSoftCurrencyBundlesData { get; set; }

        [Inject]
        public IPopupManager jPopupManager { get; set; }

        [Inject]
        public SignalShowBankPanel jSignalShowBankPanel { get; set; }

        [Inject]
        public SignalOnUIAction jSignalOnUIAction { get; set; }

        [Inject]
        public ISoundManager jSoundManager { get; set; }

        private void UpdateSoftList(ISoftCurrencyBundlesData softItemsData)
        {
            // The list is built once, and later shows reuse it unchanged.
            if (Container.IsInstantiateed)
            {
                return;
            }

            InitContainer();
            // Bundles are sorted by HardCurrencyPrice, cheapest first, so icon index i follows
            // price order.
            var softCurrencyBundles = softItemsData.SoftCurrencyBundles.OrderBy(s => s.HardCurrencyPrice).ToList();
            for (int i = 0; i < softCurrencyBundles.Count; i++)
            {
                var softItem = softCurrencyBundles[i];
                var tmpSoftItem = (SoftItem) Container.AddItem();
                tmpSoftItem.SetActiveIcon(i);
                tmpSoftItem.UpdateItem(softItem.HardCurrencyPrice, softItem.SoftCurrenctyAmount, softItem);
                // This must run before the item can be clicked, because SoftItem.PurchaseItem
                // reads these values.
                tmpSoftItem.SetSignals(jPlayerProfile, jPopupManager, jSignalShowBankPanel, jSignalOnUIAction);
                tmpSoftItem.SignalOnBankItemPurchased.AddListener(ResolveOnBankItemPurchased);
                tmpSoftItem.SignalOnPurchaseSoftClick.AddListener(ResolveOnPurchaseSoftClick);
            }
        }

        private void ResolveOnPurchaseSoftClick(SoftItem softItem)
        {
            var settings = new PurchaseByPremiumPopupSettings(softItem.HardCost);
            jPopupManager.Show(settings, result =>
            {
                // Any result other than Ok leaves nothing bought and plays no sound.
                if (result != PopupResult.Ok) return;
                // The sound plays before the purchase starts, whatever the purchase later returns.
                jSoundManager.PlaySfx(jSoundManager.LoadSfx(softItem.BuySound));
                softItem.ConfirmAndPurchase();
            });
        }

        private void ResolveOnBankItemPurchased(string s)
        {
        }

        public override void Show()
        {
            UpdateSoftList(jSoftCurrencyBundlesData);
            base.Show();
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
