/*
 * Abstract base for the trade tab panels. It holds the injected auction, product, player profile,
 * popup and signal services, together with the serialized scene references that derived tabs work
 * with: item container, card prefab, sale sub view, loading icon, currency display and scroll
 * view.
 */
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.Engine.UI.Components;
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Trade.Tabs
{
    public abstract class BaseTradePanelView : UIPanelView
    {
        [Inject] public IAuctionData jAuctionData { get; set; }
        [Inject] public IAuctionConfigData jAuctionConfigData { get; set; }
        [Inject] public IProductsData ProductsData { get; set; }
        [Inject] public IPlayerProfile jPlayerProfile { get; set; }
        [Inject] public IProductTextureContainer jProductTextureContainer { get; set; }
        [Inject] public SignalOnUserTradeDataUpdated jSignalOnUserAuctionDataUpdated { get; set; }
        [Inject] public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }
        [Inject] public IPopupManager jPopupManager { get; set; }
        
        /// <summary>
        /// Counts the cards the container holds at the moment, so the value follows whatever the
        /// container was last filled with.
        /// </summary>
        public int AvailableSlotsCount
        {
            get { return _container.CurrentItems.Count; }
        }

        public ScrollRect Scroll
        {
            get { return _scroll; }
        }
        
        [SerializeField]
        protected ItemContainer _container;
        [SerializeField]
        protected TradeItemCard _itemCardPrefab;
        [SerializeField]
        protected SaleSubView _saleSubView;
        [SerializeField]
        protected LoadingIconView _loadingIconView;
        [SerializeField]
        protected CurrencyObject _currencyObject;
        [SerializeField]
        protected ScrollRect _scroll;

        /// <summary>
        /// Carries a UIPanelView; nothing in this class dispatches it.
        /// </summary>
        public Signal<UIPanelView> OnTabPanelEnabled = new Signal<UIPanelView>();

        /// <summary>
        /// Protected, so only derived tab panels create instances.
        /// </summary>
        protected BaseTradePanelView() {}
    }
}
