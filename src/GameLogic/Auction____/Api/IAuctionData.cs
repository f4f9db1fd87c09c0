/*
 * Auction client contract that keeps shop and market lot lists and runs its operations through
 * callbacks instead of return values. Loading, buying, creating, closing and collecting each take
 * an Action, and several also take a second Action for request-sent or error.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

namespace AllaVex.GameLogic.Auction
{
	public interface IAuctionData
	{
		List<ILot> ShopLots {get;set;}
		List<ILot> MarketLots {get;set;}
		Dictionary<int, int> LevelsForFilters { get; set; }
		int OpenAuctionLevel { get; set; }
		
		void LoadShopLots(ProductsFilterType filterType, Action callback);
		void LoadUserTradeData(Action<List<ILot>> callback = null);
		/// <summary>
		/// Both callbacks are optional. The result arrives as an AuctionActionResult, and
		/// onRequestSended is a separate Action with no arguments.
		/// </summary>
		void BuyoutLot(ILot lot, Action<AuctionActionResult> callback = null, Action onRequestSended = null);
		/// <summary>
		/// The new lot comes back through callback as an ILot, and onError carries no details.
		/// </summary>
		void CreateNewLot(int slotNumber, Product product, int amount, int price, Action<ILot> callback = null, Action onError = null);
		void AddNewSlot(Action<AuctionActionResult> callback = null);
		void CollectLotCoins(ILot lot, Action<ILot> onSuccess);
		int AdditionalSlotPrice { get; }
		/// <summary>
		/// Unlike BuyoutLot, both callbacks are required here; CloseLotByAd has the same shape.
		/// </summary>
		void CloseLot(ILot lot, Action<AuctionActionResult> callback, Action onRequestSended);
		void CloseLotByAd(ILot lot, Action<AuctionActionResult> callback, Action onRequestSended);
	}
}
