/*
 * Building with production that reports whether its production is empty.
 */
namespace AllaVex.GameLogic.BuildingSystem.MapObjects
{
	public interface IBuildingWithProduction
	{
		bool IsPruductionEmpty { get; }
	}
}
