#region using

using AllaVex.GameLogic.Quests;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

#endregion

/// <summary>
/// The type is spelled ...FormCommercial...; references must use that spelling, not the file name's
/// "From".
/// </summary>
public interface ICollectCoinsFormCommercialBuildingsCondition : ICondition
{
    /// <summary>
    /// Идентификатор постройки у которой надо собрать монеты.
    /// </summary>
    Id<IMapObjectType> BuildingTypeId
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
