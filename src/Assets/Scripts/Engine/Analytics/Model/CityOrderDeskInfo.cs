/*
 * Turns a dispatched city order truck into a flat analytics record: its id, a display name, the
 * products loaded, the reward products and the summed coin reward. The constructor reads the truck
 * once and fills new lists, so later edits to the truck's collections don't change this record.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    using System.Collections.Generic;
    using AllaVex.GameLogic.CityOrderDesk;

    // Данные для аналитики: грузовик городского заказа отправлен (какие продукты погружены, какие продукты и
    // сколько монет - награда за погруженные слоты).
    public class CityOrderDeskInfo
    {
        public CityOrderDeskInfo(IOrderTruck orderTruck)
        {
            // A truck with no ID is recorded as 0.
            TruckId = orderTruck.ID != null ? orderTruck.ID.Value : 0;
            // The name joins the text "Truck " with the truck's Position, so a truck at position 2
            // gives "Truck 2".
            TruckOrderName = "Truck " + orderTruck.Position;
            SentTruckOrderItems = new List<IProductRequirementItem>();
            RewardTruckOrderItems = new List<IProductRequirementItem>();

            if (orderTruck.TruckSlots != null)
            {
                foreach (var slot in orderTruck.TruckSlots)
                {
                    // A slot without a product type is left out of the sent items, but its
                    // CoinsReward still counts in the total.
                    if (slot.ProductTypeID != null)
                    {
                        SentTruckOrderItems.Add(new ProductRequirementItem { ProductID = slot.ProductTypeID.Value, Count = slot.ProductsNeed });
                    }

                    // The coins add up over all slots from the default 0, so slots paying 10 and
                    // 15 give 25.
                    TruckNanoCoinsReward += slot.CoinsReward;
                }
            }

            if (orderTruck.Rewards != null)
            {
                foreach (var reward in orderTruck.Rewards)
                {
                    RewardTruckOrderItems.Add(new ProductRequirementItem { ProductID = reward.Key.Value, Count = reward.Value });
                }
            }
        }

        public int TruckId { get; private set; }

        public string TruckOrderName { get; private set; }

        public List<IProductRequirementItem> SentTruckOrderItems { get; private set; }

        public List<IProductRequirementItem> RewardTruckOrderItems { get; private set; }

        public int TruckNanoCoinsReward { get; private set; }
    }
}
