/*
 * Represents one auction slot that shows one of five lot views, chosen by its AuctionItemState.
 * SetCurrentState hides every view, stores the lot and state, initialises and activates the
 * matching view, then ends any server wait. Each view's button signal is re-dispatched as a
 * card-level signal that carries this card, so listeners know which slot was used. These
 * subscriptions exist only between OnPop and OnPush of the pooled object. WaitForServer toggles
 * the loading icon and forwards the wait to the active view, so a handled state must be set first.
 */
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Assets.LanraRa.Utilities.Pulls;

namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    public class TradeItemCard : GameObjectPullable
    {
        [SerializeField]
        private SellingLotView _sallingLotView;
        [SerializeField]
        private DefaultLotView _defaultLotView;
        [SerializeField]
        private PurchasedLotView _purchasedLotView;
        [SerializeField]
        private NewSlotView _addNewSlotView;
        [SerializeField]
        private EmptyLotView _emptySlotView;

        [SerializeField]
        private LoadingIconView _loadingImage;

        /// <summary>
        /// The view picked by the last SetCurrentState. It is null until then, and it keeps its old
        /// value if a state matches no case.
        /// </summary>
        private ILotView _currentLotState;
        
        public Signal<TradeItemCard> PurchaseLotSignal = new Signal<TradeItemCard>();
        public Signal<TradeItemCard> CancelLotSignal = new Signal<TradeItemCard>();
        public Signal<TradeItemCard> CreateLotSignal = new Signal<TradeItemCard>();
        public Signal<TradeItemCard> CollectSoftSignal = new Signal<TradeItemCard>();
        public Signal<TradeItemCard> AddNewSlotSignal = new Signal<TradeItemCard>();

        /// <summary>
        /// Stored for every state, including Empty and NewSlot, whose views never read it.
        /// ConfirmTradeItemPopup reads its ProductId and Amount.
        /// </summary>
        public AllaVex.GameLogic.Auction.ILot CurrentLot { get; private set; }

        public int SlotNumber { get; set; }

        /// <summary>
        /// Always taken from the on-sale view, whatever state is currently active.
        /// </summary>
        public Image ItemImage
        {
            get { return _defaultLotView.ItemImage; }
        }

        public Image CurrencyImage
        {
            get { return _purchasedLotView.CurrencyImage; }
        }

        public AuctionItemState ItemState { get; private set; }

        public override void OnPop()
        {
            base.OnPop();

            // Added on pop and removed in OnPush, so a card that is reused from the pool keeps one
            // listener per view.
            _sallingLotView.OnCancelLotAction.AddListener(OnCancelLotButtonClick);
            _defaultLotView.OnPurchaseLot.AddListener(OnBuyButtonClick);
            _purchasedLotView.OnCollectSignal.AddListener(CollectSoftForSale);
            _addNewSlotView.AddNewSlotSignal.AddListener(OnAddNewSlotClick);
            _emptySlotView.OnCreateLotSignal.AddListener(CreateLotClick);
        }

        public override void OnPush()
        {
            _sallingLotView.OnCancelLotAction.RemoveListener(OnCancelLotButtonClick);
            _defaultLotView.OnPurchaseLot.RemoveListener(OnBuyButtonClick);
            _purchasedLotView.OnCollectSignal.RemoveListener(CollectSoftForSale);
            _addNewSlotView.AddNewSlotSignal.RemoveListener(OnAddNewSlotClick);
            _emptySlotView.OnCreateLotSignal.RemoveListener(CreateLotClick);
            
            base.OnPush();
        }
        
        public void SetCurrentState(AuctionItemState state, ILot lot, IProductTextureContainer productTextureContainer, int newLotPrice = 0)
        {
            // Everything is hidden first, so switching from any previous state leaves only the
            // newly chosen view visible.
            _sallingLotView.gameObject.SetActive(false);
            _defaultLotView.gameObject.SetActive(false);
            _addNewSlotView.gameObject.SetActive(false);
            _emptySlotView.gameObject.SetActive(false);
            _purchasedLotView.gameObject.SetActive(false);

            CurrentLot = lot;
            ItemState = state;

            switch (state)
            {
                case AuctionItemState.Empty:
                    _currentLotState = _emptySlotView;
                    _emptySlotView.gameObject.SetActive(true);
                    break;
                case AuctionItemState.NewSlot:
                    // newLotPrice is used only for NewSlot. It defaults to 0, so callers for other
                    // states can omit it.
                    _addNewSlotView.UpdateItem(newLotPrice);
                    _currentLotState = _addNewSlotView;
                    _addNewSlotView.gameObject.SetActive(true);
                    break;
                case AuctionItemState.OnSale:
                    _currentLotState = _defaultLotView;
                    _defaultLotView.Initialize(lot, productTextureContainer);
                    _defaultLotView.gameObject.SetActive(true);
                    break;
                case AuctionItemState.Selling:
                    _currentLotState = _sallingLotView;
                    _sallingLotView.Initialize(lot, productTextureContainer);
                    _sallingLotView.gameObject.SetActive(true);
                    break;
                case AuctionItemState.Saled:
                    _currentLotState = _purchasedLotView;
                    _purchasedLotView.Initialize(lot, productTextureContainer);
                    _purchasedLotView.gameObject.SetActive(true);
                    break;
            }
            
            // Ends any wait so the newly shown view starts interactable and the loading icon is
            // hidden.
            WaitForServer(false);
        }

        private void CollectSoftForSale()
        {
            CollectSoftSignal.Dispatch(this);
        }
        private void OnBuyButtonClick()
        {
            PurchaseLotSignal.Dispatch(this);
        }
        private void OnCancelLotButtonClick()
        {
            CancelLotSignal.Dispatch(this);
        }
        private void OnAddNewSlotClick()
        {
            AddNewSlotSignal.Dispatch(this);
        }
        private void CreateLotClick()
        {
            CreateLotSignal.Dispatch(this);
        }
        /// <summary>
        /// Defaults to true, so a bare WaitForServer() starts a wait. SetCurrentState passes false
        /// to end it.
        /// </summary>
        public void WaitForServer(bool isWait = true)
        {
            if (isWait)
            {
                _loadingImage.Show();
            }
            else
            {
                _loadingImage.Hide();
            }
            
            // Requires a prior SetCurrentState with a handled state, because _currentLotState is
            // null until one is assigned.
            _currentLotState.WaitForServer(isWait);
        }
    }
}
