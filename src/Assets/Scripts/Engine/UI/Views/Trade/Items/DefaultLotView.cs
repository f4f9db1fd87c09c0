/*
 * Shows a lot on sale: product sprite, amount, the owner's city name and the current price. The
 * purchase button click is relayed through OnPurchaseLot.
 */
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    public class DefaultLotView : ItemLotView
    {
        [SerializeField]
        private Button _purchaseButton;

        private readonly Signal _purchaseLotSignal = new Signal();

        public Signal OnPurchaseLot
        {
            get { return _purchaseLotSignal; }
        }

        public void Initialize(ILot lot, IProductTextureContainer productTextureContainer)
        {
            var itemSprite = productTextureContainer.GetProductSprite(lot.ProductId);

            // The caption is the owner's city name, whereas the selling and purchased views show
            // the product name here.
            _tradeProductView.SetItem(itemSprite, lot.Amount, lot.OwnerCityName);
            _sellPriceText.text = lot.CurrentPrice.ToString();
        }

        public void OnPurchaseButtonClick()
        {
            _purchaseLotSignal.Dispatch();
        }

        public void SetEnablePurchase(bool isEnable)
        {
            _purchaseButton.interactable = isEnable;
        }

        /// <summary>
        /// The purchase button cannot be clicked while a server request is pending, and becomes
        /// clickable again when the wait ends.
        /// </summary>
        public override void WaitForServer(bool isWait)
        {
            SetEnablePurchase(!isWait);
        }
    }
}
