/*
 * Shows a lot in the selling state with its product sprite, amount, product name and price. A
 * cancel button is relayed through OnCancelLotAction and disabled while the card waits for the
 * server.
 */
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
    public class SellingLotView : ItemLotView
    {
        [SerializeField]
        private Button _cancelLotButton;
        private readonly Signal _cancelLotSignal = new Signal();

        public Signal OnCancelLotAction
        {
            get { return _cancelLotSignal; }
        }

        public void Initialize(ILot lot, IProductTextureContainer productTextureContainer)
        {
            var itemSprite = productTextureContainer.GetProductSprite(lot.ProductId);
            _tradeProductView.SetItem(itemSprite, lot.Amount, lot.Product.ProductName);
            _sellPriceText.text = lot.CurrentPrice.ToString();

            // Calls Deselect on every re-initialisation. BaseLotView's version does nothing and
            // this class does not override it.
            Deselect();
        }

        public void OnCancelLotButtonClick()
        {
            _cancelLotSignal.Dispatch();
        }

        public void SetEnablePurchase(bool isEnable)
        {
            // Despite its name, this toggles the cancel button.
            _cancelLotButton.interactable = isEnable;
        }

        public override void WaitForServer(bool isWait)
        {
            SetEnablePurchase(!isWait);
        }
    }
}
