/*
 * Signal type that hands a single ILot to each listener.
 */
namespace Assets.Scripts.Engine.UI.Extensions.Trade.signals
{
	using AllaVex.GameLogic.Auction;
	using strange.extensions.signal.impl;
	
	public class TradeSaledSignal : Signal<ILot> { }
}
