namespace Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo
{
    using AllaVex.GameLogic.Quests;
    using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
    using Assets.Scripts.Engine.Analytics.Model.api;

    // Действие игрока с игровой валютой (трата или получение) для аналитики: каждый вид сам знает,
    // какое событие отправить.
    public abstract class CurrencyInfo
    {
        public abstract void SendEvent(INanoAnalytics nanoAnalytics, int userLevel, AnalyticsType analyticsType);

        // Получение валюты наградой (за квест, достижение, ежедневный бонус...): сколько и какой валюты дала награда.
        // Награда не валютой (продукты, опыт...) событие о валюте не отправляет.
        public static CurrencyInfo GetInfoFromAwardType(IAwardAction award, CurrencyIncomesActions action, string itemName)
        {
            return new CurrencyIncomeInfo(action, award.AwardType, award.AwardCount, itemName);
        }
    }
}
