namespace Assets.Scripts.Engine.UI.Views.Trade.Items
{
	/// <summary>
	/// Фильтр продуктов рынка; уходит числом в "type" запроса /v1/trade/player-shop и служит ключом
	/// уровней открытия фильтров (LevelsForFilters). Числа - id категорий продуктов (1 - снабжение).
	/// </summary>
	public enum ProductsFilterType
	{
		None = 0,
		Supply = 1,
		Industry = 2
	}
}
