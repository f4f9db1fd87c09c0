/*
 * Values are set explicitly from None as 0 to LvlUp as 9, so reordering members leaves each number
 * fixed.
 */
namespace Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo
{
    // Действия при которых прибывает игровая валюта
    public enum CurrencyIncomesActions
    {
        None = 0,
        Auction = 1,
        Quest = 2,
        DailyBonus = 3,
        Store = 4,
        Harvester = 5,
        HarvesterSeek = 6,
        Entertainment = 7,
        Achievements = 8,
        LvlUp = 9
    }
}
