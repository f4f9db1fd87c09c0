#region using

using AllaVex.GameLogic.Quests;

#endregion

/// <summary>
/// This is a count of collections, not an amount of coins collected.
/// </summary>
public interface ICollectTaxesCondition : ICondition
{
    /// <summary>
    /// Требуемое количество сбора налогов с тоого или иного объекта.
    /// </summary>
    int CollectTaxesNeed
    {
        get;
        set;
    }
}
