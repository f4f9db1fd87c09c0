/*
 * Values are set explicitly from None as 0 to SkipEducation as 12, so reordering members leaves
 * each number fixed.
 */
namespace Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo
{
    // Действия при которых тратится игровая валюта
    public enum CurrencyConsumeActions
    {
        None = 0,
        Auction = 1,
        Build = 2,
        UpgradeBuilding = 3,
        SkipBuilding = 4,
        UpgradeWarehouse = 5,
        SpeedUp = 6,
        PremiumStore = 7,
        Store = 8,
        SlotUnlock = 9,
        BuyProduct = 10,
        Education = 11,
        SkipEducation = 12
    }
}
