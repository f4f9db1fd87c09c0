/*
 * One auction lot: its Id, product Id and Product, amount, current price, the owner's city name,
 * slot number and LotStatus.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

namespace AllaVex.GameLogic.Auction
{
	public interface ILot
	{
		Id<ILot> LotId { get; set; }
		Id<Product> ProductId { get; set; }
		int Amount { get; set; }
		int CurrentPrice { get; set; }
		string OwnerCityName { get; set; }
		int SlotNumber { get; set; }
		LotStatus Status { get; set; }
		Product Product { get; set; }
	}
}
