/*
 * Groups four event types that differ only in their event name. Each constructor passes itself to
 * AddOrderParams, so all four carry the same four parameters in the same order. Changing that
 * helper changes every one of them at once.
 */
namespace DeltaDNA.Extensions
{
    // События deltaDNA о выполненных заказах: заказ стола заказов сектора (Order...) и заказ грузовика города (CityOrder...);
    // по два события на заказ - что отдано (Items) и что получено (Rewards).
    public static class OrderDeskEvents
    {
        public class OrderCompletedItemsEvent : GameEvent<OrderCompletedItemsEvent>
        {
            public OrderCompletedItemsEvent(bool isTutorial, string orderName, object orderID, Reward reward)
                : base("orderCompletedItems")
            {
                AddOrderParams(this, isTutorial, orderName, orderID, reward);
            }
        }

        public class OrderCompletedRewardsEvent : GameEvent<OrderCompletedRewardsEvent>
        {
            public OrderCompletedRewardsEvent(bool isTutorial, string orderName, object orderID, Reward reward)
                : base("orderCompletedRewards")
            {
                AddOrderParams(this, isTutorial, orderName, orderID, reward);
            }
        }

        public class CityOrderCompletedItemsEvent : GameEvent<CityOrderCompletedItemsEvent>
        {
            public CityOrderCompletedItemsEvent(bool isTutorial, string orderName, object orderID, Reward reward)
                : base("cityOrderCompletedItems")
            {
                AddOrderParams(this, isTutorial, orderName, orderID, reward);
            }
        }

        public class CityOrderCompletedRewardsEvent : GameEvent<CityOrderCompletedRewardsEvent>
        {
            public CityOrderCompletedRewardsEvent(bool isTutorial, string orderName, object orderID, Reward reward)
                : base("cityOrderCompletedRewards")
            {
                AddOrderParams(this, isTutorial, orderName, orderID, reward);
            }
        }

        /// <summary>
        /// The constraint T : GameEvent&lt;T&gt; matches the self-typed base class, letting this
        /// one helper fill any of the four nested events.
        /// </summary>
        private static void AddOrderParams<T>(GameEvent<T> gameEvent, bool isTutorial, string orderName, object orderID, Reward reward)
            where T : GameEvent<T>
        {
            gameEvent.AddParam("isTutorial", isTutorial);
            gameEvent.AddParam("orderName", orderName);
            // The ID arrives as an object, so any key type fits. It is sent as its ToString text,
            // so an ID of 42 is sent as "42", and null becomes an empty string.
            gameEvent.AddParam("orderID", orderID == null ? string.Empty : orderID.ToString());
            gameEvent.AddParam("reward", reward);
        }
    }
}
