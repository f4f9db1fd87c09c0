/*
 * Manages the player's own trade slots: one card per owned slot plus a trailing card for buying
 * another slot, with every card routing its signals back here. Show builds the cards once, marks
 * them all as waiting and asks jAuctionData for the player's lots. The callback maps each lot onto
 * the card with the same slot number and releases the waiting state. Card actions (create,
 * collect, cancel, buy a slot) each send a request to jAuctionData and set the card's state from
 * its callback. Canceling goes through a confirm popup, whose confirmation picks the ad path or
 * the plain close path.
 */
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Engine.UI.Views.Trade.Tabs
{
    public class MarketPanelView : BaseTradePanelView
    {
        #region Inspector

        [SerializeField] protected ConfirmTradeItemPopup  _removeTradeItemView;
        [SerializeField] protected TradeAdView            _tradeAdView;

        #endregion

        #region  BaseTradePanelView implementation

        protected override void Awake()
        {
            base.Awake();
            // These subscriptions are made once in Awake, while Show may run many times.
            _saleSubView.OnSaleClicked.AddListener(OnLotCreated);
            _saleSubView.OnLotCanceledSignal.AddListener(OnNewSaleCanceled);
            _removeTradeItemView.OnConfirmLotSignal.AddListener(RemoveLotClicked);
        }

        public override void Show()
        {
            base.Show();
            // Cards are built only on the first Show; later calls reuse them and only refresh
            // their data. Example: with AvailableTradeSlots 3, the cards get slot numbers 1, 2 and
            // 3 in the Empty state, then a fourth NewSlot card shows AdditionalSlotPrice and gets
            // no slot number here.
            if (!_container.IsInstantiateed)
            {
                _container.InstaniteContainer(_itemCardPrefab);

                for (var i = 0; i < jPlayerProfile.AvailableTradeSlots; i++)
                {
                    var itemCard = (TradeItemCard) _container.AddItem();
                    SubscribeItemSignals(itemCard);
                    itemCard.SlotNumber = i + 1;
                    itemCard.SetCurrentState(AuctionItemState.Empty, null, jProductTextureContainer);
                }

                var newSlotCard = (TradeItemCard) _container.AddItem();
                newSlotCard.SetCurrentState(AuctionItemState.NewSlot, null, jProductTextureContainer,
                                            jAuctionData.AdditionalSlotPrice);
                SubscribeItemSignals(newSlotCard);
            }

            // Every card is held waiting until UpdateUserAuctionData, the callback of
            // LoadUserTradeData, releases it.
            foreach (var itemCard in _container.CurrentItems)
            {
                var card = (TradeItemCard) itemCard;
                card.WaitForServer();
            }

            OnTabPanelEnabled.Dispatch(this);
            LoadUserTradeData();
        }

        #endregion
        
        #region Public Metods

        /// <summary>
        /// Hides every card that is not in the Selling state. These cards stay hidden until
        /// UpdateUserAuctionData reactivates all cards.
        /// </summary>
        public void PrepareItemsForAdReplace()
        {
            foreach (var itemCard in _container.CurrentItems)
            {
                var card = (TradeItemCard) itemCard;

                if (card.ItemState != AuctionItemState.Selling)
                    card.gameObject.SetActive(false);
            }
        }
        #endregion

        #region LotsAdds && removes

        private void UpdateCurrency()
        {
            _currencyObject.UpdateSoftCurrency(jPlayerProfile.PlayerResources.SoftCurrency);
            _currencyObject.UpdateHardCurrency(jPlayerProfile.PlayerResources.HardCurrency);
        }
        
        /// <summary>
        /// Runs on confirmation in the remove popup. The ad path is taken whenever the ad view is
        /// visible at that moment.
        /// </summary>
        private void RemoveLotClicked(TradeItemCard auctionItemCard)
        {
            if (_tradeAdView.Visible)
                CloseLotWithAd(auctionItemCard);
            else
                CloseLot(auctionItemCard);
        }

        /// <summary>
        /// Done empties the card and restores the ad-replaced layout. Cancel only reloads the
        /// player's lots. Any other result shows the localized error popup and then reloads, so the
        /// cards resync with the server. The card is not marked waiting before the call; the second
        /// callback does that when jAuctionData invokes it.
        /// </summary>
        private void CloseLotWithAd(TradeItemCard auctionItemCard)
        {
            jAuctionData.CloseLotByAd(auctionItemCard.CurrentLot,
                result =>
                {
                    auctionItemCard.WaitForServer(false);
                
                    if (result != AuctionActionResult.Done)
                    {
                        if (result == AuctionActionResult.Cancel)
                        {
                            LoadUserTradeData();
                            return;
                        }

                        jPopupManager.Show(new ErrorMessagePopupSettings(Singleton<LocalizationMLS>.Instance.GetText("TRADE_REMOVE_LOT_ERROR_MSG_TITLE", false),
                                                                            Singleton<LocalizationMLS>.Instance.GetText("TRADE_REMOVE_LOT_ERROR_MSG_TEXT", false)));
                        LoadUserTradeData();
                        return;
                    }

                    auctionItemCard.SetCurrentState(AuctionItemState.Empty, null, jProductTextureContainer);
                    _tradeAdView.RestoreMarketPanelView();
                }, () => { auctionItemCard.WaitForServer(); });
        }

        /// <summary>
        /// Handles results the same way as CloseLotWithAd, except that Done refreshes the currency
        /// display instead of restoring the ad view.
        /// </summary>
        private void CloseLot(TradeItemCard auctionItemCard)
        {
            jAuctionData.CloseLot(auctionItemCard.CurrentLot,
                                  result =>
                                  {
                                      auctionItemCard.WaitForServer(false);
                
                                      if (result != AuctionActionResult.Done)
                                      {
                                          if (result == AuctionActionResult.Cancel)
                                          {
                                              LoadUserTradeData();
                                              return;
                                          }

                                          jPopupManager.Show(new ErrorMessagePopupSettings(Singleton<LocalizationMLS>.Instance.GetText("TRADE_REMOVE_LOT_ERROR_MSG_TITLE", false),
                                                                                           Singleton<LocalizationMLS>.Instance.GetText("TRADE_REMOVE_LOT_ERROR_MSG_TEXT", false)));
                                          LoadUserTradeData();
                                          return;
                                      }

                                      auctionItemCard.SetCurrentState(AuctionItemState.Empty, null, jProductTextureContainer);
                                      UpdateCurrency();
                                  }, () => { auctionItemCard.WaitForServer(); });
        }

        private void LoadUserTradeData()
        {
            jAuctionData.LoadUserTradeData(UpdateUserAuctionData);
        }

        /// <summary>
        /// Does a linear search over the cards by SlotNumber and returns null when no card has that
        /// number.
        /// </summary>
        private TradeItemCard GetSlotByNumber(int slotNumber)
        {
            foreach (var itemCard in _container.CurrentItems)
            {
                var card = (TradeItemCard) itemCard;
                if (card.SlotNumber == slotNumber)
                    return card;
            }

            return null;
        }

        /// <summary>
        /// Lots are placed by their own SlotNumber, not by list order. A lot whose status is
        /// neither OnSale nor Saled leaves its card untouched, and cards with no lot keep whatever
        /// state they had.
        /// </summary>
        private void UpdateUserAuctionData(List<ILot> lots)
        {
            UpdateCurrency();

            for (var i = 0; i < lots.Count; i++)
            {
                var card = GetSlotByNumber(lots[i].SlotNumber);

                if (lots[i].Status == LotStatus.OnSale)
                {
                    card.SetCurrentState(AuctionItemState.Selling, lots[i], jProductTextureContainer);
                }
                else if (lots[i].Status == LotStatus.Saled)
                {
                    card.SetCurrentState(AuctionItemState.Saled, lots[i], jProductTextureContainer);
                }
            }

            // Reactivates cards hidden by PrepareItemsForAdReplace and releases the waiting state
            // set in Show or by the actions.
            foreach (var itemCard in _container.CurrentItems)
            {
                var card = (TradeItemCard) itemCard;
                
                card.gameObject.SetActive(true);
                card.WaitForServer(false);
            }
        }

        #endregion

        #region Subscribe/Unsubscribe

        /// <summary>
        /// Each card built in Show or AddNewSlot is subscribed once. The trailing NewSlot card
        /// receives the same four listeners as the slot cards.
        /// </summary>
        private void SubscribeItemSignals(TradeItemCard item)
        {
            item.AddNewSlotSignal.AddListener(AddNewSlot);
            item.CreateLotSignal.AddListener(CreateLot);
            item.CollectSoftSignal.AddListener(CollectSoftForSale);
            item.CancelLotSignal.AddListener(RemoveLot);
        }

        private void UnsubscribeItemSignals(TradeItemCard item)
        {
            item.AddNewSlotSignal.RemoveListener(AddNewSlot);
            item.CreateLotSignal.RemoveListener(CreateLot);
            item.CollectSoftSignal.RemoveListener(CollectSoftForSale);
            item.CancelLotSignal.RemoveListener(RemoveLot);
        }

        #endregion

        #region Actions

        /// <summary>
        /// The coin animation starts at the currency image's screen position, converted to world
        /// space through Camera.main, and is labeled with the lot's CurrentPrice. The slot is then
        /// emptied. This callback checks no result code.
        /// </summary>
        private void CollectSoftForSale(TradeItemCard auctionItemCard)
        {
            auctionItemCard.WaitForServer();
            jAuctionData.CollectLotCoins(auctionItemCard.CurrentLot, lot =>
            {
                jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(auctionItemCard.CurrencyImage.transform.position), FlyDestinationType.SoftCoins, auctionItemCard.CurrencyImage.sprite, lot.CurrentPrice.ToString());
                auctionItemCard.SetCurrentState(AuctionItemState.Empty, null, jProductTextureContainer);
                UpdateCurrency();
            });
        }

        /// <summary>
        /// Only opens the confirm popup with RemoveLotPrice and the current ad state; the lot is
        /// actually closed in RemoveLotClicked.
        /// </summary>
        private void RemoveLot(TradeItemCard auctionItemCard)
        {
            _removeTradeItemView.Initialize(auctionItemCard, jProductTextureContainer, jAuctionConfigData.RemoveLotPrice);
            _removeTradeItemView.AdState(_tradeAdView.Visible);
            _removeTradeItemView.Show();
        }

        /// <summary>
        /// The card waits while the sale sub-view is open. OnLotCreated keeps it waiting for the
        /// server, and OnNewSaleCanceled releases it.
        /// </summary>
        private void CreateLot(TradeItemCard auctionItemCard)
        {
            auctionItemCard.WaitForServer();
            _saleSubView.CurrentSlot = auctionItemCard;
            _saleSubView.Show();
        }

        /// <summary>
        /// On Done, the NewSlot card itself becomes an empty slot numbered from
        /// jPlayerProfile.AvailableTradeSlots as read inside the callback, and a fresh NewSlot card
        /// is appended after it. For example, if the profile reports 4 at that point, the old buy
        /// card becomes slot 4. Any other result only releases the waiting state, so the card stays
        /// a NewSlot card.
        /// </summary>
        private void AddNewSlot(TradeItemCard item)
        {
            item.WaitForServer();
            jAuctionData.AddNewSlot(result =>
            {
                item.WaitForServer(false);

                if (result != AuctionActionResult.Done)
                {
                    return;
                }

                item.SetCurrentState(AuctionItemState.Empty, null, jProductTextureContainer);
                item.SlotNumber = jPlayerProfile.AvailableTradeSlots;
                
                var newSlot = (TradeItemCard) _container.AddItem();
                newSlot.SetCurrentState(AuctionItemState.NewSlot, null, jProductTextureContainer, jAuctionData.AdditionalSlotPrice);
                SubscribeItemSignals(newSlot);
                
                UpdateCurrency();
            });
        }

        /// <summary>
        /// The card stays waiting until the CreateNewLot callback sets it to Selling with the
        /// returned lot.
        /// </summary>
        private void OnLotCreated(TradeItemCard card, Product product, int count, int price)
        {
            card.WaitForServer();

            jAuctionData.CreateNewLot(card.SlotNumber, product, count, price,
                                      lot => { card.SetCurrentState(AuctionItemState.Selling, lot, jProductTextureContainer); });
        }

        private void OnNewSaleCanceled(TradeItemCard card)
        {
            card.WaitForServer(false);
        }

        #endregion
    }
}
