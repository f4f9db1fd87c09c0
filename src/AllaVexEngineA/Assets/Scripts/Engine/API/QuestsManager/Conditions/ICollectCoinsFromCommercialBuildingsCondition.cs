#region using

using AllaVex.GameLogic.Quests;

#endregion

public interface ICollectCoinsFormCommercialBuildingsCondition : ICondition
{
    /// <summary>
    /// Идентификатор постройки у которой надо собрать монеты.
    /// </summary>
    Id_IMapObjectType BuildingTypeId
    {
        get;
        set;
    }

    /// <summary>
    /// Количество монет которые необходимо собрать с постройки(указанной типом).
    /// </summary>
    int CoinsAmount
    {
        get;
        set;
    }
}
