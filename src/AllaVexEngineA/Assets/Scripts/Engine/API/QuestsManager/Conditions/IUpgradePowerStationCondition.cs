#region using

using AllaVex.GameLogic.Quests;

#endregion

/// <summary>
/// Улучшить электростанцию до уровня условия (ICondition.Level).
/// </summary>
public interface IUpgradePowerStationCondition : ICondition
{
}
