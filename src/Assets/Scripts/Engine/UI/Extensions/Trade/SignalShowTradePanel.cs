/*
 * Signal with a bool: true opens the trading shop building, false the market building.
 */
namespace AllaVex.Engine.UI.Extensions.Trade
{
	using strange.extensions.signal.impl;

	public class SignalShowTradePanel : Signal<bool> { }
}
