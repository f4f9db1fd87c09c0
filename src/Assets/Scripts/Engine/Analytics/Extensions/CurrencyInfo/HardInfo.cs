/*
 * Reports spending of premium currency. SendEvent reads only the hard part of the price. When that
 * part is positive, it sends one hardCurrencyConsumed event through INanoAnalytics with the
 * player's level, the action, the amount and the item. Soft or product parts of the price are not
 * reported here.
 */
namespace Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo
{
    using System.Collections.Generic;
    using Assets.Scripts.Engine.Analytics.Model;
    using Assets.Scripts.Engine.Analytics.Model.api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
    using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;

    // Трата премиум валюты: на что (действие), сколько (цена) и за какой объект.
    public class HardInfo : CurrencyInfo
    {
        public HardInfo(CurrencyConsumeActions action, Price price, string itemName)
        {
            Action = action;
            Price = price;
            ItemName = itemName;
        }

        public CurrencyConsumeActions Action { get; private set; }

        public Price Price { get; private set; }

        public string ItemName { get; private set; }

        public override void SendEvent(INanoAnalytics nanoAnalytics, int userLevel, AnalyticsType analyticsType)
        {
            // A null price counts as 0, so it sends nothing, and so does a HardPrice of 0 or less.
            int hardSpent = Price == null ? 0 : Price.HardPrice;
            if (hardSpent <= 0)
            {
                return;
            }

            // A null ItemName is sent as an empty string, and Action as its enum name.
            var eventData = new CustomEventData()
            {
                EventName = "hardCurrencyConsumed",
                Params = new Dictionary<string, object>()
                {
                    { "userLevel", userLevel },
                    { "consumeAction", Action.ToString() },
                    { "hardConsumed", hardSpent },
                    { "itemName", ItemName ?? string.Empty },
                }
            };

            nanoAnalytics.SendEvent(eventData, analyticsType);
        }
    }
}
