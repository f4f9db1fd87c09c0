namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Api
{
	/// <summary>
	/// Дорога: объект карты, который покупают за цену (Price) при установке.
	/// </summary>
	public interface IRoad : IMapObject, IObjectWithPrice
	{
	}
}
