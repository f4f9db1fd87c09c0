#region using

using AllaVex.GameLogic.Quests;

#endregion

/// <summary>
/// Holds the target count only. Note the property is spelled OredersCompletedCount.
/// </summary>
public interface IOrderDeskCondition : ICondition
{
    /// <summary>
    /// Требуемое количество выполненных заказов.
    /// </summary>
    int OredersCompletedCount
    {
        get;
        set;
    }
}
