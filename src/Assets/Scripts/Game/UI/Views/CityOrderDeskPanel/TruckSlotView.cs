/*
 * Drives one cargo slot of an order truck in the city order desk UI. The slot shows either a
 * required product with a current/needed counter or a reward product waiting to be collected. Init
 * and InitWithReward set the visuals, and the door animation, ready mark and counter sprite follow
 * the slot's loaded state and whether enough products are available. Slots coordinate through the
 * shared item-click signal: clicking an unloaded slot dispatches the slot itself so every slot
 * updates its background and clickability, and loading dispatches null to clear the selection.
 * Product-state and order-reload signals keep an open slot's counter and cached slot model
 * current.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.CityOrderDesk;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel
{
    public class TruckSlotView : View
    {
        #region Injections

        [Inject] public IProductTextureContainer jProductTextureContainer { get; set; }
        [Inject] public IPlayerProfile jPlayerProfile { get; set; }
        [Inject] public ICityOrderDesk jCityOrderDesk { get; set; }
        [Inject] public SignalOnCityOrdersLoadedSignal jSignalOnCityOrdersLoadedSignal { get; set; }
        [Inject] public SignalOnCityOrderDeskItemClick jSignalOnCityOrderDeskItemClick { get; set; }
        [Inject] public StartUIObjectAnimationSignal jStartUIObjectAnimationSignal { get; set; }
        [Inject] public SignalOnProductsStateChanged jSignalOnProductsStateChanged { get; set; }

        #endregion

        #region Properties

        public GameObject ReadyMark
        {
            get { return _readyMark; }
        }

        public OrderTruckView ParentOrderTruckView { get; set; }
        public ITruckSlot CurrentTruckSlot
        {
            get { return _currentTruckSlot; }
        }

        public Transform BoxTransform
        {
            get { return _slotButton.transform; }
        }

        public bool IsAward
        {
            get { return _isAward; }
        }

        public Button SlotButton
        {
            get { return _slotButton; }
        }

        /// <summary>
        /// Maps each door state to the Animation clip name that OpenDoor and CloseDoor pass to
        /// Play.
        /// </summary>
        public Dictionary<OrderDeskDoorAnimation, string>
            AnimationsNames = new Dictionary<OrderDeskDoorAnimation, string>()
            {
                {OrderDeskDoorAnimation.OpenDoor, "OpenDoor"},
                {OrderDeskDoorAnimation.CloseDoor, "CloseDoor"},
                {OrderDeskDoorAnimation.DoorClosed, "DoorClosed"},
                {OrderDeskDoorAnimation.DoorOpened, "DoorOpened"},
            };

        #endregion

        #region Componets

        [SerializeField]
        private Animation _door;

        [SerializeField]
        private GameObject _readyMark;

        [SerializeField]
        private Image _productImage;

        [SerializeField]
        private Button _slotButton;

        [SerializeField]
        private Image _productsCounter;

        [SerializeField]
        private TextMeshProUGUI _productsCounterText;

        [SerializeField]
        private Sprite _counterRedSprite;

        [SerializeField]
        private Sprite _counterGreenSprite;

        [SerializeField]
        private Sprite _counterOrangeSprite;

        [SerializeField]
        private Image _bgSpriteImage;

        [SerializeField]
        private Sprite _bgSpriteDefault;

        [SerializeField]
        private Sprite _bgSpriteSelected;

        [SerializeField]
        private Sprite _bgSpriteDone;

        #endregion

        #region Fields

        /// <summary>
        /// Null after ResetView or Init(null); award mode does not set it.
        /// </summary>
        private ITruckSlot _currentTruckSlot;
        private IOrderTruck _currentTruck;
        /// <summary>
        /// Product id and count shown while the slot is in award mode.
        /// </summary>
        private KeyValuePair<Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product>, int> _awardProduct;
        private bool _isAward;
        /// <summary>
        /// Set by OpenDoor and cleared by CloseDoor; product-state refreshes run only while it is
        /// true.
        /// </summary>
        private bool _doorOpened;

        /// <summary>
        /// The door height when closed; a third of it, using integer division, is the threshold
        /// that chooses between the animated clip and the end-state clip.
        /// </summary>
        [SerializeField]
        private int _doorClosedSize;

        [SerializeField]
        private int _doorOpenedSize;

        #endregion

        #region Methods

        [PostConstruct]
        public void PostConstruct()
        {
            // Every slot listens to the same click signal, so one dispatch restyles all slots at
            // once.
            jSignalOnCityOrderDeskItemClick.AddListener(OnAnySlotClicked);
            jSignalOnCityOrdersLoadedSignal.AddListener(RefreshCachedModel);
            jSignalOnProductsStateChanged.AddListener(OnProductsStateChanged);
        }

        /// <summary>
        /// Re-runs Init on the cached slot so the counter text and red/green sprite follow stock
        /// changes, but only for open, non-award slots.
        /// </summary>
        private void OnProductsStateChanged(Dictionary<Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product>, int> obj)
        {
            if (!_doorOpened || IsAward)
            {
                return;
            }

            Init(_currentTruckSlot);
        }

        /// <summary>
        /// The clicked slot gets the selected background and becomes non-interactable, and every
        /// other slot gets the default background and becomes clickable. A null dispatch resets all
        /// slots to default. Award slots keep the done background and their clickability.
        /// </summary>
        private void OnAnySlotClicked(TruckSlotView slot)
        {
            if (IsAward)
            {
                _bgSpriteImage.sprite = _bgSpriteDone;
                return;
            }

            if (slot != null)
            {
                _bgSpriteImage.sprite = slot == this ? _bgSpriteSelected : _bgSpriteDefault;
            }
            else
            {
                _bgSpriteImage.sprite = _bgSpriteDefault;
            }

            _slotButton.interactable = slot != this;
        }

        public void ResetView()
        {
            _currentTruckSlot = null;
            CloseDoor();
            _readyMark.SetActive(false);
            _isAward = false;
            _productImage.gameObject.SetActive(false);
            _productsCounter.gameObject.SetActive(false);
        }

        /// <summary>
        /// After orders reload, finds the slot with the same ID across all trucks and swaps in that
        /// instance. The first match wins, and if nothing matches the old reference is kept.
        /// </summary>
        public void RefreshCachedModel()
        {
            if (_currentTruckSlot == null)
            {
                return;
            }

            foreach (var trucksPair in jCityOrderDesk.OrderTrucks)
            {
                var trucks = trucksPair.Value;

                foreach (var truckSlot in trucks.TruckSlots)
                {
                    if (truckSlot.ID == _currentTruckSlot.ID)
                    {
                        _currentTruckSlot = truckSlot;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// With a slot and a parent truck not in a trip, the door always opens and the product
        /// sprite is shown. Otherwise the door closes and the ready mark hides.
        /// ParentOrderTruckView must be set whenever truckSlot is non-null, because the null check
        /// short-circuits before it is read.
        /// </summary>
        public void Init(ITruckSlot truckSlot)
        {
            _currentTruckSlot = truckSlot;

            if (_currentTruckSlot != null && ParentOrderTruckView.CurrentModel.CurrentStatus !=
                    AllaVex.GameLogic.CityOrderDesk.TruckStatus.InTrip)
            {
                _bgSpriteImage.sprite = _bgSpriteDefault;
                // The counter is shown only while the slot still needs loading.
                _productsCounter.gameObject.SetActive(!_currentTruckSlot.IsLoaded);

                if (_currentTruckSlot.IsLoaded)
                {
                    OpenDoor();
                }
                else
                {
                    // Green when enough products are available to load, red otherwise.
                    _productsCounter.sprite = !truckSlot.IsProductsEnoughToLoad
                        ? _counterRedSprite
                        : _counterGreenSprite;

                    // For example, 3 of 5 required products renders "3/5".
                    _productsCounterText.text = string.Format("{0}/{1}",
                        truckSlot.CurrentRequiredProductsCount, truckSlot.ProductsNeed);

                    OpenDoor();
                }

                _readyMark.SetActive(_currentTruckSlot.IsLoaded);
                _productImage.gameObject.SetActive(true);
                _productImage.sprite = jProductTextureContainer.GetProductSprite(_currentTruckSlot.ProductTypeID);
            }
            else
            {
                CloseDoor();
                _readyMark.SetActive(false);
            }

            // Any Init call, including Init(null), leaves award mode.
            _isAward = false;
        }

        /// <summary>
        /// Example with closed size 300 and opened size 60 (threshold 100): a current height of 300
        /// gives 240, which plays the animated OpenDoor clip, while a height of 120 gives 60 and
        /// plays the DoorOpened clip instead.
        /// </summary>
        private void OpenDoor()
        {
            _doorOpened = true;
            var size = (int) _door.transform.GetComponent<RectTransform>().sizeDelta.y;
            var threshold = _doorClosedSize / 3;

            if (size - _doorOpenedSize >= threshold)
            {
                _door.Play(AnimationsNames[OrderDeskDoorAnimation.OpenDoor]);
            }
            else
            {
                _door.Play(AnimationsNames[OrderDeskDoorAnimation.DoorOpened]);
            }
        }

        /// <summary>
        /// With the same numbers, a height of 60 gives 300-60=240 and plays the animated CloseDoor
        /// clip, while a height of 250 gives 50 and plays DoorClosed.
        /// </summary>
        private void CloseDoor()
        {
            _doorOpened = false;
            var size = (int) _door.transform.GetComponent<RectTransform>().sizeDelta.y;
            var threshold = _doorClosedSize / 3;

            if (_doorClosedSize - size >= threshold)
            {
                _door.Play(AnimationsNames[OrderDeskDoorAnimation.CloseDoor]);
            }
            else
            {
                _door.Play(AnimationsNames[OrderDeskDoorAnimation.DoorClosed]);
            }
        }

        /// <summary>
        /// Award mode shows an orange counter with the award count and keeps the button clickable,
        /// so OnOrderButtonClick routes to OnTakeAwardClick.
        /// </summary>
        public void InitWithReward(IOrderTruck truck, KeyValuePair<Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product>, int> award)
        {
            _awardProduct = award;
            _currentTruck = truck;
            _isAward = true;
            _bgSpriteImage.sprite = _bgSpriteDone;
            OpenDoor();
            _readyMark.SetActive(false);
            _productsCounter.gameObject.SetActive(true);
            _productsCounter.sprite = _counterOrangeSprite;
            _productsCounterText.text = _awardProduct.Value.ToString();
            _productImage.gameObject.SetActive(true);
            _slotButton.interactable = true;

            _productImage.sprite = jProductTextureContainer.GetProductSprite(_awardProduct.Key);
        }

        /// <summary>
        /// Award slots collect the reward. Empty or already loaded slots ignore the click, and any
        /// other slot broadcasts itself as the selection.
        /// </summary>
        public void OnOrderButtonClick()
        {
            if (_isAward)
            {
                OnTakeAwardClick();
                return;
            }

            if (_currentTruckSlot == null)
            {
                return;
            }

            if (_currentTruckSlot.IsLoaded)
            {
                return;
            }

            jSignalOnCityOrderDeskItemClick.Dispatch(this);
        }

        /// <summary>
        /// Requires a current slot. Load gets an empty callback and the view refreshes immediately;
        /// the null dispatch then clears every slot's selection.
        /// </summary>
        public void OnLoadButtonClick()
        {
            _currentTruckSlot.Load(() => { });
            Init(_currentTruckSlot);
            jSignalOnCityOrderDeskItemClick.Dispatch(null);
        }

        /// <summary>
        /// When the warehouse can hold the amount, the icon fly animation starts and Init(null)
        /// closes the slot. TakeReward is called on the truck in both cases.
        /// </summary>
        public void OnTakeAwardClick()
        {
            if (jPlayerProfile.PlayerResources.IsCanPlaceToWarehouse(_awardProduct.Value))
            {
                var sprite = jProductTextureContainer.GetProductSprite(_awardProduct.Key);
                jStartUIObjectAnimationSignal.Dispatch(Camera.main.ScreenToWorldPoint(_productImage.transform.position),
                    FlyDestinationType.Warehouse, sprite, _productsCounterText.text);
                Init(null);
            }

            _currentTruck.TakeReward(_awardProduct.Key);
        }

        #endregion
    }
}
