using AllaVex.GameLogic.Quests;
#region using
#endregion
/// <summary>
/// Интерфейс награды случайным продуктом (выпавший продукт и количество приходят с сервера).
/// </summary>
public interface IGiveRandomProductAward : IGiveProductAward
{
}
