#region using

using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.Quests;

#endregion

public interface IRepairBuildingCondition : ICondition
{
    /// <summary>
    /// Тип постройки, которую нужно отремонтировать.
    /// </summary>
    Id<IMapObjectType> BuildingToRepairID
    {
        get;
        set;
    }
}
