/*
 * Parameterless signal; when dispatched, TradePanelMediator hides the trade view.
 */
namespace AllaVex.Engine.UI.Extensions.Trade
{
	using strange.extensions.signal.impl;

	public class SignalHideTradePanel : Signal
	{

	}
}
