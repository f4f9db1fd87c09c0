/*
 * Reads a completed order slot once, in the constructor, and keeps its id, shop name, sent
 * products and coin and experience rewards for analytics.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    using System.Collections.Generic;
    using AllaVex.GameLogic.OrderDesk;

    // Данные для аналитики: выполнен заказ стола заказов сектора (какие продукты отправлены, награда монетами и опытом).
    public class OrderDeskInfo
    {
        public OrderDeskInfo(IOrderSlot orderSlot)
        {
            // A slot without an OrderID is recorded as 0.
            OrderId = orderSlot.OrderID != null ? orderSlot.OrderID.Value : 0;
            OrderName = orderSlot.ShopString;
            // A new list is built, so later changes to the slot's item collection don't reach
            // SentOrderItems, but the items themselves are the same references; with no items the
            // list is empty rather than null.
            SentOrderItems = orderSlot.ProductOrderItems != null
                ? new List<IProductRequirementItem>(orderSlot.ProductOrderItems)
                : new List<IProductRequirementItem>();
            // Without Awards, both NanoCoinsReward and ExpReward stay at their default of 0.
            if (orderSlot.Awards != null)
            {
                NanoCoinsReward = orderSlot.Awards.Coins;
                ExpReward = orderSlot.Awards.Experience;
            }
        }

        public int OrderId { get; private set; }

        public string OrderName { get; private set; }

        public List<IProductRequirementItem> SentOrderItems { get; private set; }

        public int NanoCoinsReward { get; private set; }

        public int ExpReward { get; private set; }
    }
}
