namespace AllaVex.GameLogic.Orders
{
	using Assets.Scripts.Engine.Analytics.Model;
	using strange.extensions.signal.impl;

	/// <summary>
	/// An order of a sector's order desk was completed (by the player's products or by a watched ad):
	/// what was sent and what it paid, for the analytics.
	/// </summary>
	public class SignalOnOrderProduced : Signal<OrderDeskInfo>
	{
	}
}
