/*
 * Declares a parameterless signal named for the player winning burgers.
 */
namespace Assets.Scripts.Engine.UI.Views.Restaurant
{
	using strange.extensions.signal.impl;

	public class SignalOnPlayerWinBurgers : Signal { }
}
