#region using

using AllaVex.GameLogic.Quests;

#endregion

/// <summary>
/// SatisfyLevel is an int, so fractional satisfaction targets can't be expressed.
/// </summary>
public interface IPopulationSatisfactionCondition : ICondition
{
    /// <summary>
    /// Требуемый уровень удовлетворенности горожан
    /// </summary>
    int SatisfyLevel
    {
        get;
        set;
    }
}
