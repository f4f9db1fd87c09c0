#region using

using AllaVex.GameLogic.Quests;

#endregion

/// <summary>
/// Условие: войти в игру через социальную сеть.
/// </summary>
public interface ILoginSocialNetworkCondition : ICondition
{
}
