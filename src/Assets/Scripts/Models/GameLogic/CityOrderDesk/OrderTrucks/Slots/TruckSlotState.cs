namespace AllaVex.GameLogic.CityOrderDesk
{
	/// <summary>
	/// State of a city order truck's slot (ITruckSlot's "status" of the server): waiting for its products, or loaded.
	/// </summary>
	public enum TruckSlotState
	{
		Waiting = 0,
		Loaded = 1
	}
}
