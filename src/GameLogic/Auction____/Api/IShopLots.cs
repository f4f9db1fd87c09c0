/*
 * Groups a list of shop lots with the auction opening level and an int-to-int levels-for-filters
 * map.
 */
using System.Collections.Generic;

namespace AllaVex.GameLogic.Auction
{
	public interface IShopLots
	{
		Dictionary<int, int> LevelsForFilters { get; set; }
		int OpenAuctionLevel { get; set; }
		List<ILot> Lots { get; set; }
	}
}
