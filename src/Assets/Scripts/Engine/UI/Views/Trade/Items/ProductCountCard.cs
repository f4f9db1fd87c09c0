using Assets.LanraRa.Utilities.Enums;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    /// <summary>
    /// A card of a product (or of a currency) with its count, as the panels list them (warehouse, requirements of an
    /// upgrade or an order, products to sell): the icon and either nothing, the count, or "have/need" (red when the
    /// player has less than needed). A press selects the card (<see cref="SignalOnPointerDown"/>) and, if the card has a
    /// tooltip, asks to show it (<see cref="SignalOnSelected"/>); a second press, or the deselection, hides it
    /// (<see cref="SignalOnHideTooltip"/>).
    /// </summary>
    public class ProductCountCard : GameObjectPullable, IPointerDownHandler
    {
        [SerializeField] private Image _productImage;
        [SerializeField] private TextMeshProUGUI _countText;
        [SerializeField] private Color _enoughCountColor = Color.white;
        [SerializeField] private Color _notEnoughCountColor = Color.red;
        [SerializeField] private GameObject _selectedFrame;
        [SerializeField] private Image _background;
        [SerializeField] private Sprite _townBackground;
        [SerializeField] private Sprite _heavyIndustryBackground;
        [SerializeField] private Sprite _farmBackground;

        private bool _isTooltipAvailable;
        private bool _isSelected;
        private int _tooltipProductAmount;
        private string _tooltipMessage;
        private Sprite _defaultBackground;
        private bool _isDefaultBackgroundSaved;

        /// <summary>Asks to show the card's tooltip.</summary>
        public Signal<TooltipData> SignalOnSelected = new Signal<TooltipData>();

        /// <summary>Asks to hide the card's tooltip.</summary>
        public Signal SignalOnHideTooltip = new Signal();

        /// <summary>The card was pressed (the panel deselects its previous card).</summary>
        public Signal<ProductCountCard> SignalOnPointerDown = new Signal<ProductCountCard>();

        /// <summary>The product of the card (null for a currency card).</summary>
        public Product Product { get; private set; }

        public Image ProductImage
        {
            get { return _productImage; }
        }

        /// <summary>The count as the card shows it ("5", "3/5"; empty when it shows none), e.g. for the flying reward.</summary>
        public string CountItemsString
        {
            get { return _countText != null && _countText.gameObject.activeSelf ? _countText.text : string.Empty; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
        }

        /// <summary>A product without a count.</summary>
        public bool Initialize(Product product, Sprite icon, bool isTooltipAvailable)
        {
            SetProduct(product, icon, isTooltipAvailable, 0);
            SetCountText(null, true);
            return true;
        }

        /// <summary>A product with its count.</summary>
        public bool Initialize(Product product, Sprite icon, bool isTooltipAvailable, int count)
        {
            SetProduct(product, icon, isTooltipAvailable, count);
            SetCountText(count.ToString(), true);
            return true;
        }

        /// <summary>A required product: how many the player has and how many are needed.
        /// Returns whether the player has enough.</summary>
        public bool Initialize(Product product, Sprite icon, bool isTooltipAvailable, int currentCount, int neededCount)
        {
            SetProduct(product, icon, isTooltipAvailable, neededCount);
            return SetRequirementCount(currentCount, neededCount);
        }

        /// <summary>A required currency: how much the player has and how much is needed; the tooltip names the currency.
        /// Returns whether the player has enough.</summary>
        public bool Initialize(Sprite icon, bool isTooltipAvailable, int currentCount, int neededCount, TooltipProductType tooltipType)
        {
            SetProduct(null, icon, isTooltipAvailable, neededCount);
            _tooltipMessage = Singleton<LocalizationMLS>.Instance.GetText(
                tooltipType == TooltipProductType.Hard ? "SHARED_TOOLTIP_LABEL_NANO_PREM" : "SHARED_TOOLTIP_LABEL_NANO_COINS", false);
            return SetRequirementCount(currentCount, neededCount);
        }

        /// <summary>Shows the card in the colours of the business sector (of the order it belongs to).</summary>
        public void SetSector(BusinessSectorsTypes sector)
        {
            if (_background == null)
            {
                return;
            }

            if (!_isDefaultBackgroundSaved)
            {
                _defaultBackground = _background.sprite;
                _isDefaultBackgroundSaved = true;
            }

            Sprite sprite;
            switch (sector)
            {
                case BusinessSectorsTypes.Town:
                    sprite = _townBackground;
                    break;
                case BusinessSectorsTypes.HeavyIndustry:
                    sprite = _heavyIndustryBackground;
                    break;
                case BusinessSectorsTypes.Farm:
                    sprite = _farmBackground;
                    break;
                default:
                    sprite = null;
                    break;
            }

            _background.sprite = sprite != null ? sprite : _defaultBackground;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_isSelected)
            {
                OnDeselected();
                return;
            }

            _isSelected = true;
            if (_selectedFrame != null)
            {
                _selectedFrame.SetActive(true);
            }

            SignalOnPointerDown.Dispatch(this);

            if (_isTooltipAvailable)
            {
                SignalOnSelected.Dispatch(CreateTooltipData());
            }
        }

        /// <summary>Unselects the card and hides its tooltip.</summary>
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

        protected virtual void OnDisable()
        {
            OnDeselected();
        }

        public override void OnPush()
        {
            OnDeselected();
            SignalOnSelected.RemoveAllListeners();
            SignalOnHideTooltip.RemoveAllListeners();
            SignalOnPointerDown.RemoveAllListeners();
            Product = null;
            _tooltipMessage = null;
            if (_productImage != null)
            {
                _productImage.sprite = null;
            }
            if (_background != null && _isDefaultBackgroundSaved)
            {
                _background.sprite = _defaultBackground;
            }
            base.OnPush();
        }

        private TooltipData CreateTooltipData()
        {
            var itemTransform = (_productImage != null ? _productImage.transform : transform) as RectTransform;

            if (Product == null)
            {
                return new TooltipData
                {
                    Type = TooltipType.Simple,
                    Message = _tooltipMessage,
                    ItemTransform = itemTransform
                };
            }

            return new TooltipData
            {
                Type = TooltipType.ProductItems,
                ProductItem = Product,
                ProductAmount = _tooltipProductAmount,
                ItemTransform = itemTransform
            };
        }

        private void SetProduct(Product product, Sprite icon, bool isTooltipAvailable, int tooltipProductAmount)
        {
            OnDeselected();
            Product = product;
            _isTooltipAvailable = isTooltipAvailable;
            _tooltipProductAmount = tooltipProductAmount;
            _tooltipMessage = null;
            if (_productImage != null)
            {
                _productImage.sprite = icon;
            }
        }

        private bool SetRequirementCount(int currentCount, int neededCount)
        {
            var isEnough = currentCount >= neededCount;
            SetCountText(currentCount + "/" + neededCount, isEnough);
            return isEnough;
        }

        private void SetCountText(string text, bool isEnough)
        {
            if (_countText == null)
            {
                return;
            }

            _countText.gameObject.SetActive(text != null);
            _countText.text = text ?? string.Empty;
            _countText.color = isEnough ? _enoughCountColor : _notEnoughCountColor;
        }
    }
}
