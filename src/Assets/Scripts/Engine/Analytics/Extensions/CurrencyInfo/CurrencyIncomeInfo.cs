/*
 * Turns one gain of currency into an analytics event. The currency picks both the event name and
 * the key of its amount parameter. SendEvent then builds a CustomEventData with the player's
 * level, the action, the amount and the item, and hands it to INanoAnalytics. Any other award
 * type, and any amount of zero or less, sends nothing.
 */
namespace Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo
{
    using System.Collections.Generic;
    using AllaVex.GameLogic.Quests;
    using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
    using Assets.Scripts.Engine.Analytics.Model;
    using Assets.Scripts.Engine.Analytics.Model.api;

    // Получение валюты (монет, премиум-валюты или нано-гемов): откуда (действие), сколько и за что.
    public class CurrencyIncomeInfo : CurrencyInfo
    {
        public CurrencyIncomeInfo(CurrencyIncomesActions action, AwardActionTypes currency, int amount, string itemName)
        {
            Action = action;
            Currency = currency;
            Amount = amount;
            ItemName = itemName;
        }

        public CurrencyIncomesActions Action { get; private set; }

        // Какая валюта получена (тип награды).
        public AwardActionTypes Currency { get; private set; }

        public int Amount { get; private set; }

        public string ItemName { get; private set; }

        public override void SendEvent(INanoAnalytics nanoAnalytics, int userLevel, AnalyticsType analyticsType)
        {
            string eventName;
            string amountName;
            // Example: a PremiumCurrency gain of 50 sends hardCurrencyGained with hardGained = 50.
            // NanoGems uses one name for both the event and its amount.
            switch (Currency)
            {
                case AwardActionTypes.SoftCurrency:
                    eventName = "softCurrencyGained";
                    amountName = "softGained";
                    break;
                case AwardActionTypes.PremiumCurrency:
                    eventName = "hardCurrencyGained";
                    amountName = "hardGained";
                    break;
                case AwardActionTypes.NanoGems:
                    eventName = "nanoGemsGained";
                    amountName = "nanoGemsGained";
                    break;
                default:
                    return;
            }

            // Checked after the switch, so an unknown award type and a non-positive amount both
            // return without any call.
            if (Amount <= 0)
            {
                return;
            }

            // Action is sent as its enum name. A null ItemName becomes an empty string, so the
            // itemName parameter is always present.
            var eventData = new CustomEventData()
            {
                EventName = eventName,
                Params = new Dictionary<string, object>()
                {
                    { "userLevel", userLevel },
                    { "incomeAction", Action.ToString() },
                    { amountName, Amount },
                    { "itemName", ItemName ?? string.Empty },
                }
            };

            nanoAnalytics.SendEvent(eventData, analyticsType);
        }
    }
}
