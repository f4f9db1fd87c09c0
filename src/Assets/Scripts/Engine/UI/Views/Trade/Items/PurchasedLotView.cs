/*
 * Shows a lot in the purchased state: its price, plus the product sprite, amount and product name.
 * The collect button click is relayed through OnCollectSignal. It declares its own price, product
 * view and currency fields rather than inheriting them from ItemLotView.
 */
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    public class PurchasedLotView : BaseLotView
    {
        [SerializeField]
        protected TextMeshProUGUI _sellPriceText;

        [SerializeField]
        protected TradeProductView _productView;

        [SerializeField]
        protected Image _currencyIcon;
        
        /// <summary>
        /// TradeItemCard.CurrencyImage returns this icon, whatever state the card is in.
        /// </summary>
        public Image CurrencyImage
        {
            get { return _currencyIcon; }
        }

        [SerializeField]
        private Button _collectButton;

        private readonly Signal _collectSoftSignal = new Signal();

        public Signal OnCollectSignal
        {
            get { return _collectSoftSignal; }
        }

        public void Initialize(ILot lot, IProductTextureContainer productTextureContainer)
        {            
            _sellPriceText.text = lot.CurrentPrice.ToString();

            // The caption is the product's own name, where DefaultLotView shows the owner's city
            // name.
            _productView.SetItem(productTextureContainer.GetProductSprite(lot.ProductId), lot.Amount, lot.Product.ProductName);
        }

        public void OnCollectButtonClick()
        {
            _collectSoftSignal.Dispatch();
        }
        
        /// <summary>
        /// Despite its name, this toggles the collect button.
        /// </summary>
        public void SetEnablePurchase(bool isEnable)
        {
            _collectButton.interactable = isEnable;
        }

        public override void WaitForServer(bool isWait)
        {
            // Disables collecting while a server request is pending and re-enables it when the
            // wait ends.
            SetEnablePurchase(!isWait);
        }
    }
}
