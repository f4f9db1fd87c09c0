using Assets.LanraRa.Utilities.Pulls;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Popups
{
    /// <summary>
    /// A product that unlocking an area costs (<see cref="UnlockAreaPopupView"/>): its icon and "have/need", red while
    /// the player lacks some, with a check mark once he has enough. A long press asks for the product's tooltip
    /// (<see cref="OnLongPress"/>); releasing the item hides it (<see cref="SignalOnPointerUp"/>).
    /// </summary>
    public class UnlockAreaPanelItem : GameObjectPullable, IPointerUpHandler
    {
        [SerializeField] private Image _productImage;
        [SerializeField] private TextMeshProUGUI _countText;
        [SerializeField] private Color _enoughCountColor = Color.white;
        [SerializeField] private Color _notEnoughCountColor = Color.red;
        [SerializeField] private GameObject _enoughCheckMark;

        private LongPressEventTrigger _longPress;

        /// <summary>The item was pressed long: show the tooltip of its product.</summary>
        public Signal<UnlockAreaPanelItem> OnLongPress = new Signal<UnlockAreaPanelItem>();

        /// <summary>The press on the item ended: hide the tooltip.</summary>
        public Signal SignalOnPointerUp = new Signal();

        public Product Product { get; private set; }

        /// <summary>How many of the product the area costs.</summary>
        public int NeededProductAmount { get; private set; }

        /// <summary>How many of the product the player has.</summary>
        public int CurrentProductAmount { get; private set; }

        public bool IsEnough
        {
            get { return CurrentProductAmount >= NeededProductAmount; }
        }

        protected virtual void Awake()
        {
            _longPress = GetComponent<LongPressEventTrigger>();
            if (_longPress != null)
            {
                _longPress.onLongPress.AddListener(new UnityAction(OnLongPressCallback));
            }
        }

        public void UpdateProduct(Product product, Sprite icon, int currentCount, int neededCount)
        {
            Product = product;
            CurrentProductAmount = currentCount;
            NeededProductAmount = neededCount;

            if (_productImage != null)
            {
                _productImage.sprite = icon;
            }
            if (_countText != null)
            {
                _countText.text = string.Format("{0}/{1}", currentCount, neededCount);
                _countText.color = IsEnough ? _enoughCountColor : _notEnoughCountColor;
            }
            if (_enoughCheckMark != null)
            {
                _enoughCheckMark.SetActive(IsEnough);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            SignalOnPointerUp.Dispatch();
        }

        private void OnLongPressCallback()
        {
            OnLongPress.Dispatch(this);
        }

        public override void OnPush()
        {
            Product = null;
            if (_productImage != null)
            {
                _productImage.sprite = null;
            }
            base.OnPush();
        }
    }
}
