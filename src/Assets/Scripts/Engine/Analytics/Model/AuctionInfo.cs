namespace Assets.Scripts.Engine.Analytics.Model
{
    using Assets.LanraRa.Utilities;
    using AllaVex.GameLogic.Auction;
    using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

    // Данные для аналитики: действие с лотом на рынке (лот выставлен, куплен или продан и монеты собраны).
    public class AuctionInfo
    {
        public AuctionInfo(ILot lot)
        {
            LotId = lot.LotId == null ? 0 : lot.LotId.Value;
            ProductId = lot.ProductId;
            ProductAmount = lot.Amount;
            ActualBuyoutPrice = lot.CurrentPrice;
            LotStatus = ToAuctionStatus(lot.Status);
        }

        public int LotId { get; private set; }

        public Id<Product> ProductId { get; private set; }

        public int ProductAmount { get; private set; }

        public int ActualBuyoutPrice { get; private set; }

        public AuctionStatus LotStatus { get; private set; }

        // Куплен - PURCHASED; на продаже (только что выставлен) - CREATED;
        // продан (после сбора монет статус лота сбрасывается в Undefined) - SOLD.
        private static AuctionStatus ToAuctionStatus(LotStatus status)
        {
            switch (status)
            {
                case AllaVex.GameLogic.Auction.LotStatus.Purchased:
                    return AuctionStatus.PURCHASED;
                case AllaVex.GameLogic.Auction.LotStatus.OnSale:
                    return AuctionStatus.CREATED;
                default:
                    return AuctionStatus.SOLD;
            }
        }
    }
}
