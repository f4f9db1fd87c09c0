using AllaVex.GameLogic.Quests;

/// <summary>
/// Internal, so it is visible only inside its assembly. RenamesNeed is a count of renames, not a
/// name.
/// </summary>
internal interface ICityRenamedCondition : ICondition
{
    /// <summary>
    /// Требуемое количество имен.
    /// </summary>
    int RenamesNeed
    {
        get;
        set;
    }
}
