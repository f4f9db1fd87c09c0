namespace AllaVex.GameLogic.Auction
{
// statuses:
// undefined - 0
// on sale - 1
	// sailed - 5
// purchased - 10
	
	public enum LotStatus
	{
		/// <summary>
		/// Values jump 0, 1, 5, 10, so numeric comparisons follow these numbers, not positions.
		/// </summary>
		Undefined,
		OnSale,
		Saled = 5,
		Purchased = 10
	}
}
