/*
 * Signal type that passes two integer arguments to its listeners.
 */
namespace Assets.Scripts.Engine.UI.Views.Trade
{
	using strange.extensions.signal.impl;

	public class SignalOnPageLoaded : Signal<int, int>
	{
		
	}
}
