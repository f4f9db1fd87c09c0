#region using

using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.Quests;

#endregion

public interface IOrderDeskConditionWitnSector : ICondition
{
    /// <summary>
    /// Требуемое количество выполненных заказов.
    /// </summary>
    int OrdersCompletedCount
    {
        get;
        set;
    }

    /// <summary>
    /// Сектор, заказы которого нужно выполнить.
    /// </summary>
    Id<IBusinessSector> SectorID
    {
        get;
        set;
    }
}
