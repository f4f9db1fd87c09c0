#region using

using AllaVex.GameLogic.Quests;

#endregion

/// <summary>
/// Internal, so it is visible only inside its assembly.
/// </summary>
internal interface IUnlockSectorForConstruction : ICondition
{
    /// <summary>
    /// Идентификатор сектора, который разрешается разблокировать для постройки.
    /// </summary>
    int Amount
    {
        get;
        set;
    }
}
