#region using

using AllaVex.GameLogic.Quests;

#endregion

/// <summary>
/// ProductID is a plain int, so it isn't type-checked against other id kinds the way
/// Id&lt;Product&gt; is.
/// </summary>
public interface IProductRequirementItem
{
    /// <summary>
    /// Идентификатор требуемого продукта.
    /// </summary>
    int ProductID
    {
        get;
        set;
    }

    /// <summary>
    /// Количество требуемого продукта
    /// </summary>
    int Count
    {
        get;
        set;
    }
}
