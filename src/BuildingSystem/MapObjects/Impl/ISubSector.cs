/*
 * Purchasable map sub-sector: an integer grid rectangle given as X, Y, Width and Height, its
 * owning business sector, a price and a can-unlock flag. It also has read-only map-space position,
 * center and dimension vectors.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Impl
{
	public interface ISubSector
	{
		Id<ISubSector> Id{get; set;}
		Id<IBusinessSector> BusinessSectorId{get;set;}

		int X {get;set;}
		int Y {get;set;}
		int Width {get;set;}
		int Height {get;set;}

		Price Price{get;set;}

		Vector2F MapPosition { get; }
		Vector2F MapPositionCenter { get; }
		Vector2F Dimensions { get; }

		bool IsCanUnlock { get; set; }
	}
}
