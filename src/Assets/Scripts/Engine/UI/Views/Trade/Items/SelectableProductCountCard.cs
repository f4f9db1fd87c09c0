using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    /// <summary>
    /// A card of a product and its count in a list where one card at a time is chosen (the products to sell).
    /// A press asks the list to choose the card (<see cref="SignalOnPointerDown"/>); the list then calls
    /// <see cref="OnSelected"/> on it and <see cref="OnDeselected"/> on the card chosen before. A chosen card with a
    /// tooltip asks to show it (<see cref="SignalOnSelected"/>) and to hide it again when it is deselected
    /// (<see cref="SignalOnHideTooltip"/>).
    /// </summary>
    public class SelectableProductCountCard : GameObjectPullable, IPointerDownHandler
    {
        [SerializeField] private Image _productImage;
        [SerializeField] private TextMeshProUGUI _countText;
        [SerializeField] private GameObject _selectedFrame;

        private bool _isTooltipAvailable;
        private bool _isSelected;
        private int _count;

        /// <summary>Asks to show the card's tooltip.</summary>
        public Signal<TooltipData> SignalOnSelected = new Signal<TooltipData>();

        /// <summary>Asks to hide the card's tooltip.</summary>
        public Signal SignalOnHideTooltip = new Signal();

        /// <summary>The card was pressed.</summary>
        public Signal<SelectableProductCountCard> SignalOnPointerDown = new Signal<SelectableProductCountCard>();

        public Product Product { get; private set; }

        public Image ProductImage
        {
            get { return _productImage; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
        }

        public void Initialize(Product product, Sprite icon, bool isTooltipAvailable, int count)
        {
            OnDeselected();
            Product = product;
            _isTooltipAvailable = isTooltipAvailable;
            _count = count;

            if (_productImage != null)
            {
                _productImage.sprite = icon;
            }

            if (_countText != null)
            {
                _countText.text = count.ToString();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            SignalOnPointerDown.Dispatch(this);
        }

        public void OnSelected()
        {
            if (_selectedFrame != null)
            {
                _selectedFrame.SetActive(true);
            }

            if (_isSelected)
            {
                return;
            }

            _isSelected = true;
            if (_isTooltipAvailable)
            {
                SignalOnSelected.Dispatch(new TooltipData
                {
                    Type = TooltipType.ProductItems,
                    ProductItem = Product,
                    ProductAmount = _count,
                    ItemTransform = (_productImage != null ? _productImage.transform : transform) as RectTransform
                });
            }
        }

        public void OnDeselected()
        {
            if (_selectedFrame != null)
            {
                _selectedFrame.SetActive(false);
            }

            if (!_isSelected)
            {
                return;
            }

            _isSelected = false;
            if (_isTooltipAvailable)
            {
                SignalOnHideTooltip.Dispatch();
            }
        }

        public override void OnPush()
        {
            OnDeselected();
            SignalOnSelected.RemoveAllListeners();
            SignalOnHideTooltip.RemoveAllListeners();
            SignalOnPointerDown.RemoveAllListeners();
            Product = null;
            if (_productImage != null)
            {
                _productImage.sprite = null;
            }

            base.OnPush();
        }
    }
}
