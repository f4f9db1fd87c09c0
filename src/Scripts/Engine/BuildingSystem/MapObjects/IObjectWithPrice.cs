/*
 * Object that carries a read-write Price.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects
{
	public interface IObjectWithPrice
	{
		 Price Price { get; set; }
	}
}
