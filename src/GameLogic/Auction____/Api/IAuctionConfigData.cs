/*
 * Auction balance settings: default sale slot and per-page lot counts, the start price and
 * increment for extra slots, the lot removal price, a refresh timer length and the level that
 * opens the auction.
 */
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace AllaVex.GameLogic.Auction
{
	public interface IAuctionConfigData : IGameBalanceData
	{
		int DefaultSlotsForSaleCount { get; set; }
		int LotsOnPageCount { get; set; }
		int AdditionalSlotStartPrice { get; set; }
		int AdditionalSlotIncrementValue { get; set; }
		int RefreshTimerDuration { get; set; }
		int RemoveLotPrice { get; set; }
		int OpenAuctionLevel { get; set; }
	}
}
