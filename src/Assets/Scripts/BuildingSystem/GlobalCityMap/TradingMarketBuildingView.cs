/*
 * Trading market building of the global sector. A tap opens the trade view in market mode, and the
 * attention icon flags sold market lots. A slot purchase forces the icon on, while the
 * preloader-cloud, trade-sold and trade-data-loaded signals re-check the lots.
 */
using Assets.Scripts.Engine.UI.Views.Trade;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;

namespace AllaVex.Engine.BuildingSystem.GlobalCityMap
{
    public class TradingMarketBuildingView : AGlobalCityBuildingView
    {
        public TradingMarketBuildingView()
        {

        }

        [Inject]
        public SignalBuildRoadModeChange jSignalBuildRoadModeChange { get; set; }

        [Inject]
        public Assets.LanraRa.UI.Core.Signals.OnPlayerOpenedPanelSignal jSignalOnPlayerOpenedPanel { get; set; }
        [Inject]
        public SignalOnSomeSlotBought jSignalOnSomeSlotBought { get; set; }

        [Inject]
        public Assets.Scripts.Engine.UI.Extensions.Trade.signals.TradeSaledSignal jTradeSaledSignal { get; set; }

        [Inject]
        public SignalOnUserTradeDataLoaded jSignalOnUserTradeDataLoaded { get; set; }

        [Inject]
        public AllaVex.GameLogic.Auction.IAuctionData jAuctionData { get; set; }

        /// <summary>
        /// Besides opening the panel, it leaves road-building mode and reports that the player
        /// opened a panel.
        /// </summary>
        protected override void OnBuildingTap()
        {
            jUIManager.ShowPanel<TradeView>(TradeType.Market);
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalOnPlayerOpenedPanel.Dispatch();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            jSignalOnSomeSlotBought.AddListener(ForceShowAttention);

            jSignalPreloaderCloudHideEnded.AddListener(ShowAttentionIfNeed);
            jTradeSaledSignal.AddListener(ShowAttentionIfNeed);
            jSignalOnUserTradeDataLoaded.AddListener(ShowAttentionIfNeed);
        }

        /// <summary>
        /// Adapts lot-carrying signals to the parameterless check; the lot itself is not used.
        /// </summary>
        void ShowAttentionIfNeed(GameLogic.Auction.ILot obj)
        {
            ShowAttentionIfNeed();
        }

        /// <summary>
        /// Shows the icon without any of the checks below; dispatching true lets the base class
        /// align the icon's looker.
        /// </summary>
        void ForceShowAttention()
        {
            AttentionComponent.ShowIcon(Assets.Scripts.Engine.UI.Views.AttentionData.AttentionsTypes.TradeProductBought);
            AttentionComponent.SignalOnAttentionViewStateChanged.Dispatch(true);
        }

        /// <summary>
        /// Mirrors AddListeners, removing the same four listeners after the base removal.
        /// </summary>
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            jSignalOnSomeSlotBought.RemoveListener(ForceShowAttention);

            jSignalPreloaderCloudHideEnded.RemoveListener(ShowAttentionIfNeed);
            jTradeSaledSignal.RemoveListener(ShowAttentionIfNeed);
            jSignalOnUserTradeDataLoaded.RemoveListener(ShowAttentionIfNeed);
        }

        /// <summary>
        /// Friend mode, active preloader clouds, a locked market or missing lot data return early
        /// and leave the icon as it is; only the no-sold-lot case clears it.
        /// </summary>
        private void ShowAttentionIfNeed()
        {
            if (jGameManager.IsFriendMode || jUIManager.IsPreloaderCloudsActive)
            {
                return;
            }

            if (jGameManager.GlobalCityMapView.TradingMarketBuildingView.MapBuildingModel.IsLocked)
            {
                return;
            }

            if (jAuctionData.MarketLots == null)
            {
                return;
            }

            // One lot with Saled status among several is enough to show the icon; if none has that
            // status, the attention view is freed.
            foreach (var lot in jAuctionData.MarketLots)
            {
                if (lot.Status == GameLogic.Auction.LotStatus.Saled)
                {
                    AttentionComponent.ShowIcon(Assets.Scripts.Engine.UI.Views.AttentionData.AttentionsTypes.TradeProductBought);
                    AttentionComponent.SignalOnAttentionViewStateChanged.Dispatch(true);
                    return;
                }
            }
            AttentionComponent.FreeView();
        }
    }
}
