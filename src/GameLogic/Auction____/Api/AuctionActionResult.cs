/*
 * Outcome codes passed to the auction callbacks in IAuctionData, from Done through failure reasons
 * to Cancel.
 */
namespace AllaVex.GameLogic.Auction
{
	public enum AuctionActionResult
	{
		Done,
		NotEnoughMoney,
		NotEnoughSpace,
		ItemWasPurchasedByAnotherPlayer,
		ServerError,
		Cancel
	}
}
