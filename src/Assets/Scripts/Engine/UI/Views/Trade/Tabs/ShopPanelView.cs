/*
 * Shows shop lots for the selected product filter and caches each filter's lots, refresh timer and
 * refresh-button flag, so switching back to a filter rebuilds the cards without a server call. A
 * server load goes through UpdateUserAuctionData. Its callback rebuilds the cards from
 * jAuctionData.ShopLots, starts that filter's refresh timer and stores the shown lots. Buying goes
 * through a confirm popup and then rebuilds the page from the cache. A progress bar counting down
 * the refresh timer is shown only while the page has no cards.
 */
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using AllaVex.Engine.UI.Views.Shared.Filters;
using AllaVex.GameLogic.Auction;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Trade.Tabs
{
    public class ShopPanelView : BaseTradePanelView
    {
        #region Inspector

        [SerializeField] private ConfirmTradeItemPopup _purchaseItemView;
        [SerializeField] private Button                _refreshButton;
        [SerializeField] private HorizontalProgressBar _refreshProgressBar;
        [SerializeField] private TextMeshProUGUI       _refreshTimeCounter;
        [SerializeField] private GameObject            _refreshProgressBarContainer;

        #endregion


        #region Injection

        [Inject] public ITimerManager jTimerManager { get; set; }

        #endregion


        #region Fields

        public ProductsFilterType ProductsFilter;
        public bool               IsRefreshBarAvailable;

        /// <summary>
        /// A one-shot flag set by a completed load, so the next CreateLots uses the fresh ShopLots
        /// instead of the cached list.
        /// </summary>
        private bool _isLotsUploaded;

        /// <summary>
        /// Keyed by ProductsFilter. An entry is created by StartSectionTimer or SaveCurrentLots,
        /// and its presence means that filter is not loaded again on Show.
        /// </summary>
        private Dictionary<ProductsFilterType, ShopFilterData> _sectionData = new Dictionary<ProductsFilterType, ShopFilterData>();

        #endregion


        #region Properties

        public bool IsUpdatingUserAuctionData { get; private set; }

        #endregion

        #region BaseTradePanelView implementation
        
        protected override void Awake()
        {
            base.Awake();
            _purchaseItemView.OnConfirmLotSignal.AddListener(PurchaseLotClicked);
            _purchaseItemView.OnCloseButtonClickSignal.AddListener(PurchaseLotCancel);
        }

        public override void Show()
        {
            base.Show();
            UpdateCurrency();

            if (!_container.IsInstantiateed)
            {
                _container.InstaniteContainer(_itemCardPrefab);
            }

            OnTabPanelEnabled.Dispatch(this);

            // Nothing is loaded while the view is inactive. When active, the filter is loaded only
            // if it has no cached entry.
            if (!isActiveAndEnabled)
                return;

            if (!_sectionData.ContainsKey(ProductsFilter))
            {
                UpdateUserAuctionData();
            }
        }

        #endregion
        #region Handle purchase item

        private void UpdateCurrency()
        {
            _currencyObject.UpdateSoftCurrency(jPlayerProfile.PlayerResources.SoftCurrency);
            _currencyObject.UpdateHardCurrency(jPlayerProfile.PlayerResources.HardCurrency);
        }
        
        private void PurchaseLotCancel(TradeItemCard obj)
        {
            obj.WaitForServer(false);
        }

        private void PurchaseLotClicked(TradeItemCard obj)
        {
            jAuctionData.BuyoutLot(obj.CurrentLot, result =>
            {
                // Done and ItemWasPurchasedByAnotherPlayer both remove the lot from the cached
                // list before UpdatePage, so the rebuilt page no longer shows it; only Done plays
                // the fly-to-warehouse animation. NotEnoughSpace rebuilds the page without
                // removing the lot, and other results change nothing here.
                if (result == AuctionActionResult.Done || result == AuctionActionResult.ItemWasPurchasedByAnotherPlayer)
                {
                    if (result == AuctionActionResult.Done)
                    {
                        jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(obj.ItemImage.transform.position),
                                                               FlyDestinationType.Warehouse, obj.ItemImage.sprite,
                                                               obj.CurrentLot.Amount.ToString());
                    }

                    if (_sectionData.ContainsKey(ProductsFilter))
                    {
                        _sectionData[ProductsFilter].FilterLots.Remove(obj.CurrentLot);
                    }

                    UpdatePage();
                    obj.WaitForServer(false);
                }

                if (result == AuctionActionResult.NotEnoughSpace)
                {
                    UpdatePage();
                }

            }, ()=> { obj.WaitForServer(); });
        }
        #endregion
        #region ShopTimers&Refresh

        private void CheckAvailableLots()
        {
            // The bar appears only when no cards are shown. For a cached filter, it also needs
            // that filter's timer to be enabled.
            IsRefreshBarAvailable = _container.CurrentItems.Count == 0;

            if (_sectionData.ContainsKey(ProductsFilter) && IsRefreshBarAvailable)
                IsRefreshBarAvailable = _sectionData[ProductsFilter].FilterTimer.IsEnabled;
            
            _refreshProgressBarContainer.SetActive(IsRefreshBarAvailable);
        }

        private void UpdateRefreshProgressBar()
        {
            if (!_sectionData.ContainsKey(ProductsFilter))
                return;
            // Example: with RefreshTimerDuration 60 and 15.7 seconds left, the counter reads 15
            // and the bar fills to about 0.26.
            _refreshTimeCounter.text = ((int) _sectionData[ProductsFilter].FilterTimer.TimeLeft).ToString();
            _refreshProgressBar.FillAmount = _sectionData[ProductsFilter].FilterTimer.TimeLeft / jAuctionConfigData.RefreshTimerDuration;
        }

        private void Update()
        {
            // Refreshes the counter and the bar every frame while the bar is available.
            if (IsRefreshBarAvailable)
                UpdateRefreshProgressBar();
        }

        private void SetRefreshButtonState(bool state)
        {
            _refreshButton.interactable = state;
        }

        public void OnRefreshButtonClick()
        {
            RemoveTradeItems();

            UpdateUserAuctionData();
        }

        /// <summary>
        /// For a cached filter, its lot list is replaced by the lots of the cards now shown.
        /// Otherwise a new entry is added that holds jAuctionData.ShopLots and has no timer
        /// assigned.
        /// </summary>
        public void SaveCurrentLots(ProductsFilterType type)
        {
            if(_sectionData.ContainsKey(type))
            {
                _sectionData[type].FilterLots.Clear();
                foreach (var item in _container.CurrentItems)
                {
                    _sectionData[type].FilterLots.Add(((TradeItemCard)item).CurrentLot);
                }
            }
            else
            {
                _sectionData.Add(type, new ShopFilterData()
                {
                    FilterLots  = jAuctionData.ShopLots
                });
            }
        }

        /// <summary>
        /// Uses ProductsFilter as it stands when called. A cached filter is rebuilt locally and
        /// gets its refresh-button state back; an uncached filter is loaded from the server.
        /// </summary>
        public void OnShopTabSwitch()
        {
            RemoveTradeItems();

            if (_sectionData.ContainsKey(ProductsFilter))
            {
                CreateLots();
                SetRefreshButtonState(_sectionData[ProductsFilter].IsRefreshButtonAvailable);
                jSignalOnUserAuctionDataUpdated.Dispatch();
            }
            else
            {
                UpdateUserAuctionData();
            }
        }

        /// <summary>
        /// Removes this view's buy listener from each card before clearing, so no removed card
        /// stays wired to OnLotBuyout.
        /// </summary>
        private void RemoveTradeItems()
        {
            foreach (var itemCard in _container.CurrentItems)
            {
                var card = (TradeItemCard) itemCard;
                card.PurchaseLotSignal.RemoveListener(OnLotBuyout);
            }
            _container.ClearCurrentItems();
        }

        private void UpdatePage()
        {
            UpdateCurrency();
            RemoveTradeItems();
            CreateLots();
        }
        
        private void CreateLots()
        {
            // The source is the cached list for a cached filter, otherwise ShopLots; a
            // just-finished load overrides both once. Cards are numbered from 1 in list order and
            // set to OnSale.
            var lotsToCreate = !_sectionData.ContainsKey(ProductsFilter)
                                   ? jAuctionData.ShopLots
                                   : _sectionData[ProductsFilter].FilterLots;
            
            if (_isLotsUploaded) {
                _isLotsUploaded = false;
                lotsToCreate = jAuctionData.ShopLots;
            }

            for (var i = 0; i < lotsToCreate.Count; i++)
            {
                var card = (TradeItemCard) _container.AddItem();
                card.PurchaseLotSignal.AddListener(OnLotBuyout);
                card.SlotNumber = i + 1;
                card.SetCurrentState(AuctionItemState.OnSale, lotsToCreate[i], jProductTextureContainer);
            }
            CheckAvailableLots();
        }

        private void OnLotBuyout(TradeItemCard obj)
        {
            _purchaseItemView.Initialize(obj, jProductTextureContainer, obj.CurrentLot.CurrentPrice);
            _purchaseItemView.Show();
        }

        /// <summary>
        /// A cached filter gets a new timer and a locked refresh button only while its TimeLeft is
        /// zero or more. An uncached filter gets a new entry with the timer, a locked button and
        /// ShopLots.
        /// </summary>
        private void StartSectionTimer(ProductsFilterType section)
        {
            if (_sectionData.ContainsKey(section))
            {
                if (_sectionData[section].FilterTimer.TimeLeft >= 0f)
                {
                    _sectionData[section].FilterTimer = jTimerManager.SetTimeout(jAuctionConfigData.RefreshTimerDuration, OnFilterTimerEnd);
                    _sectionData[section].IsRefreshButtonAvailable = false;
                }
            }
            else
            {
                _sectionData.Add(section, new ShopFilterData()
                {
                    FilterTimer  = jTimerManager.SetTimeout(jAuctionConfigData.RefreshTimerDuration, OnFilterTimerEnd),
                    IsRefreshButtonAvailable = false,
                    FilterLots   = jAuctionData.ShopLots
                });
            }
        }

        /// <summary>
        /// Cancels the current filter's timer and runs the end handling at once instead of waiting
        /// for the timeout.
        /// </summary>
        public void StopSectionTimer()
        {
            if (_sectionData.ContainsKey(ProductsFilter))
            {
                _sectionData[ProductsFilter].FilterTimer.CancelTimeout();
                OnFilterTimerEnd();
            }
        }
        
        /// <summary>
        /// Refresh availability is recomputed for every cached filter, but only the current
        /// filter's flag is applied to the button.
        /// </summary>
        private void OnFilterTimerEnd()
        {
            SetButtonState();
            if (_sectionData.ContainsKey(ProductsFilter))
                SetRefreshButtonState(_sectionData[ProductsFilter].IsRefreshButtonAvailable);
            CheckAvailableLots();
        }

        private void SetButtonState()
        {
            foreach (KeyValuePair<ProductsFilterType, ShopFilterData> keyValue in _sectionData)
            {
                // Entries whose FilterTimer is null are skipped and keep their current flag.
                if (keyValue.Value.FilterTimer != null)
                {
                    keyValue.Value.IsRefreshButtonAvailable = !keyValue.Value.FilterTimer.IsEnabled;
                }
            }
        }

        #endregion

        #region UpdateData

        /// <summary>
        /// Order in the callback matters. UpdatePage runs while _isLotsUploaded is set, so the
        /// cards come from the fresh ShopLots. StartSectionTimer then makes sure the filter has an
        /// entry, and SaveCurrentLots copies the shown lots into it before listeners are told the
        /// data changed. The refresh button stays off until a timer end or a tab switch sets it
        /// again.
        /// </summary>
        private void UpdateUserAuctionData()
        {
            IsUpdatingUserAuctionData = true;
            SetRefreshButtonState(false);
            
            jAuctionData.LoadShopLots(ProductsFilter, 
                                      () =>
                                      {
                                          IsUpdatingUserAuctionData = false;
                                          _isLotsUploaded         = true;
                                          UpdatePage();
                                          StartSectionTimer(ProductsFilter);
                                          SaveCurrentLots(ProductsFilter);
                                          jSignalOnUserAuctionDataUpdated.Dispatch();
                                      });
        }

        #endregion
    }
}
