/*
 * Abstract base for lot views that show a priced product. It holds the price text, currency icon,
 * product view and tooltip view shared by DefaultLotView and SellingLotView.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    public abstract class ItemLotView : BaseLotView
    {
        [SerializeField]
        protected TextMeshProUGUI _sellPriceText;
        
        [SerializeField]
        protected Image _currencyIcon;

        public Image ItemImage
        {
            // Delegates to the product view, so this returns the icon that
            // TradeProductView.SetItem fills.
            get { return _tradeProductView.ItemImage; }
        }

        [SerializeField]
        protected TradeProductView _tradeProductView;

        [SerializeField]
        protected TradeTooltipView _tooltipView;

        public Image CurrencyImage
        {
            get { return _currencyIcon; }
        }
    }
}
