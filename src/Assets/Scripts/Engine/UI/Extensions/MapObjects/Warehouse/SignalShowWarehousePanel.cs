namespace AllaVex.Engine.UI.Extensions.MapObjects.Warehouse
{
	using strange.extensions.signal.impl;

	/// <summary>
	/// Open the warehouse panel: true when the player is sent there because the warehouse is full
	/// (not enough space for products: the panel opens to be upgraded), false from the HUD's warehouse button.
	/// </summary>
	public class SignalShowWarehousePanel : Signal<bool>
	{
	}
}
