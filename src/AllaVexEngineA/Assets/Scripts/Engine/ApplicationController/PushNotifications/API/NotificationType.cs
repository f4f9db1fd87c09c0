/// <summary>
/// Values are explicit and skip 3 and 5. default(NotificationType) is 0, which no member names.
/// </summary>
public enum NotificationType
{
    BuildingConstructed = 1, // построили здание

    BuildingUpgraded = 2, // улучшили здание

    WorkersNeeded = 4, // нужны работники

    TimeToCook = 6, // пора готовить

    FoodIsReady = 7, // еда готова

    Auction = 8, // аукцион и товар вашего поставщика выигран

    AuctionPurchase = 9, // поступил новый товар

    StoragesFull = 10, // заполнены склады

    FriendVisit = 11, // друг в гостях

    LongAgoNotPlay = 12, // давно не играл

    ProductionComplete = 13, // производство готово,

    HarvestReady = 14, // урожай созрел

    TaxesReady = 15, // налоги готовы
}
