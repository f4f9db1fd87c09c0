namespace AllaVex.GameLogic.Auction
{
	using strange.extensions.signal.impl;

	/// <summary>The player put a new lot up for sale (the server has it); analytics listen.</summary>
	public class SignalOnCreateNewLot : Signal<ILot> { }
}
