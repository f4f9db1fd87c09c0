namespace AllaVex.GameLogic.BuildingSystem.City.Models.Api
{
	/// <summary>
	/// Категории строений магазина (вкладки фильтра); приходят с сервера числами в поле "categories" постройки.
	/// Порядок: город (штабы, жилые, энергия, развлечения), ферма (посевы, животные, фабрики),
	/// тяжёлая промышленность (камень, металл, транспорт).
	/// </summary>
	public enum BuildingsCategories
	{
		None = 0,
		HQs = 1,
		Residential = 2,
		Energy = 3,
		Entertaiment = 4,
		Crops = 5,
		Animals = 6,
		Factories = 7,
		Stone = 8,
		Metal = 9,
		Vehicle = 10
	}
}
