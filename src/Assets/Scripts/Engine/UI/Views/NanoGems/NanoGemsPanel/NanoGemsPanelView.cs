/*
 * Lists gift cards that cost NanoGems, filtered by a country chosen in a drop-down, and shows the
 * player's balance against the gem cost of the next card. Show calls UpdatePanel, which refreshes
 * the balance label, rebuilds the country list, refills the card container and then applies the
 * country filter. Choosing a country in the drop-down reapplies only the filter. Tapping a card
 * opens either a confirmation popup or a not-enough-gems popup, and a bank purchase made from a
 * card reloads the gift card data and runs UpdatePanel again. The gift card list is shared
 * injected data, and FillDropDownList and UpdatePanel both sort it in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.Engine.UI.Views.Bank;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.Engine.UI.Components;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPanel
{
    public class NanoGemsPanelView:UIPanelView
    {
        /// <summary>
        /// Maps each drop-down item ID to its upper-cased country code; SwitchCountryFilter uses it
        /// to turn the selected ID into a code.
        /// </summary>
        private List<CountryCodeIDString> _countryCodeIDString = new List<CountryCodeIDString>();
        [SerializeField] private GiftConfirmationPopUp _giftConfirmationPopUp;
        [SerializeField] private TextMeshProUGUI _nanoGemsCapathity;
        [SerializeField] private ItemContainer _cardsContainer;
        [SerializeField] private GiftCardItemView _cardItemPrefab;
        [SerializeField] private RectTransform _itemsScrollSpace;
        [SerializeField] private DropDownList _dropDownList;
        [SerializeField] private Color _currentGemsCapathityColor;
        [Tooltip("Лейбл 'выберите сначала страну'")]
        [SerializeField] private GameObject _chooseCountryFirstLabel;
        /// <summary>
        /// Read from the profile on every access, so each comparison uses the current balance
        /// rather than a cached value.
        /// </summary>
        private int GemsRealCountInt
        {
            get { return jPlayerProfile.PlayerResources.NanoGems; }
        }
        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }
        [Inject]
        public IGiftCardItemsData jGiftCardItemsData { get; set; }
        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }
        [Inject]
        public SignalOnUIAction jSignalOnUIAction { get; set; }
        [Inject]
        public IPopupManager jPopupManager { get; set; }
        [Inject]
        public IDebug jDebug { get; set; }
        protected override void Awake()
        {
            base.Awake();
            _dropDownList.SignalOnSomeItemSelected.AddListener(OnSomeCountrySelected);
        }

        private void OnSomeCountrySelected()
        {
            SwitchCountryFilter();
        }

        public void FillDropDownList()
        {
            // Both lists are cleared first, so repeated calls rebuild the entries rather than
            // append to them.
            _countryCodeIDString.Clear();
            _dropDownList.ClearItems();
            // Sorts the shared list by country code, so countries enter the drop-down in code
            // order.
            jGiftCardItemsData.GiftCardItems.Sort((a, b) => a.CountryCode.CompareTo(b.CountryCode));
            foreach (var giftCardItem in jGiftCardItemsData.GiftCardItems)
            {
                var countryName = Singleton<LocalizationMLS>.Instance.GetText("COUNTRY_NAME_BY_ID_" + giftCardItem.CountryCode.ToUpper(), false).ToUpper(); 
                // Duplicates are detected by localized name, not by code, so several cards from
                // one country give a single entry.
                if (_dropDownList.CurrentItems.All(item => item.Text != countryName))
                {
                    // The ID is the item count before AddItem, which matches the ID passed to
                    // AddItem below; for example, the third distinct country gets ID 2.
                    var curCountryCode = new CountryCodeIDString
                    {
                        CountryCode = giftCardItem.CountryCode.ToUpper(),
                        ID = _dropDownList.CurrentItems.Count,
                        CountryFullName = countryName
                    };
                    _countryCodeIDString.Add(curCountryCode);
                    _dropDownList.AddItem(countryName, _dropDownList.CurrentItems.Count);
                }
            }
        }

        public override void Show()
        {
            base.Show();
            UpdatePanel(jGiftCardItemsData.GiftCardItems);
        }
        private void ShowConfirmationPopup(GiftCardItemView giftCardItemView)
        {
            // A card is affordable when the balance is at least its cost; for example, 300 gems
            // against a cost of 300 opens the confirmation.
            if (GemsRealCountInt >= giftCardItemView.PurchaseCostHard)
            {
                _giftConfirmationPopUp.Show(giftCardItemView);
            }
            else
            {
                // Otherwise reports that a popup was shown, then opens the not-enough-gems popup.
                jSignalOnUIAction.Dispatch(new UiIteractionInfo(UiActionType.Show, "NotEnoughNanoGems", UiElementType.Popup));
                jPopupManager.Show(new NotEnoughNanoGemsPopupSettings());
            }
        }

        private void InitContainer()
        {
            // The container is instantiated with the card prefab only once, and later refreshes
            // reuse it.
            if (!_cardsContainer.IsInstantiateed)
            {
                _cardsContainer.InstaniteContainer(_cardItemPrefab);
            }
        }

        private void UpdatePanel(List<IGiftCardItem> giftCardItemsData)
        {
            // Runs before the sorts below, so it sees the list in whatever order the previous sort
            // left it.
            UpdateSliderData();
            FillDropDownList();
            InitContainer();
            _cardsContainer.ClearCurrentItems();
            if (giftCardItemsData != null)
            {
                // Sorts by gem cost in ascending order, so the cheapest cards come first.
                giftCardItemsData.Sort((a, b) => a.GemsCount.CompareTo(b.GemsCount));
                foreach (var giftCardItem in giftCardItemsData)
                {
                    // Cards with a gem cost of zero or less are skipped and never shown.
                    if (giftCardItem.GemsCount <= 0)
                    {
                        continue;
                    }        
                    var itemView = _cardsContainer.AddItem() as GiftCardItemView;
                    // A failed add is logged and ends the refresh, so the remaining cards are not
                    // added and SwitchCountryFilter does not run.
                    if (itemView == null)
                    {
                        jDebug.Log("Can't add new GiftCardItemView to container");
                        return;
                    }
                    itemView.UpdateItem(GemsRealCountInt, giftCardItem.GemsCount, giftCardItem.CurrencyPrice, giftCardItem);
                    itemView.SignalOnPurchaseGiftCard.AddListener(ShowConfirmationPopup);
                    // Removing before adding leaves one bank-purchase subscription, even when the
                    // same view receives this call again.
                    itemView.SignalOnBankItemPurchased.RemoveListener(OnBankItemPurchased);
                    itemView.SignalOnBankItemPurchased.AddListener(OnBankItemPurchased);
                    itemView.EnableEnoughGemsState(GemsRealCountInt >= giftCardItem.GemsCount);
                }
            }
            // Shows or hides the new cards according to the current selection.
            SwitchCountryFilter();
        }
        private void SwitchCountryFilter()
        {
            // A negative selected ID means no country is chosen: the hint label appears and every
            // card is hidden.
            _chooseCountryFirstLabel.SetActive(_dropDownList.CurrentSelectedItemID < 0);
            foreach (GiftCardItemView item in _cardsContainer.CurrentItems)
            {
                if (_dropDownList.CurrentSelectedItemID < 0)
                {
                    item.gameObject.SetActive(false);
                }
                else
                {
                    // Looks up the code stored for the selected ID and shows only the cards whose
                    // upper-cased country code matches it.
                    var currentSelectedCountry = _countryCodeIDString.First(s => s.ID == _dropDownList.CurrentSelectedItemID).CountryCode;
                    item.gameObject.SetActive(item.CountryCode.ToUpper() == currentSelectedCountry); 
                }
            }
        }
        private void OnBankItemPurchased(string obj)
        {
            // Reloads the gift card data through the server communicator and rebuilds the panel
            // once the data arrives.
            jGiftCardItemsData.LoadData(jServerCommunicator, null, delegate(IGameBalanceData data) { UpdatePanel(jGiftCardItemsData.GiftCardItems); });
        }
        private void UpdateSliderData()
        {
            // The next target is the first card, in the list's current order, whose gem cost
            // exceeds the balance.
            IGiftCardItem isNeed = null;
            for (var i = 0; i < jGiftCardItemsData.GiftCardItems.Count; i++)
            {
                var giftCardItem = jGiftCardItemsData.GiftCardItems[i];
                if (GemsRealCountInt < giftCardItem.GemsCount)
                {
                    isNeed = giftCardItem;
                    break;
                }
            }
            if (isNeed != null)
            {
                // For example, a balance of 120 with a next target of 250 shows "120/250", with
                // 120 in _currentGemsCapathityColor.
                _nanoGemsCapathity.text = string.Format("<color=#{0}>{1}</color>/{2}", ColorUtility.ToHtmlStringRGBA(_currentGemsCapathityColor), GemsRealCountInt, isNeed.GemsCount);
            }
            else
            {
                // When no card costs more than the balance, only the coloured balance is shown.
                _nanoGemsCapathity.text = string.Format("<color=#{0}>{1}</color>",ColorUtility.ToHtmlStringRGBA(_currentGemsCapathityColor),GemsRealCountInt);
            }
        }
    }
}
