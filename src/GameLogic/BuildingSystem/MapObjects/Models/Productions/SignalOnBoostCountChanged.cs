using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Productions
{
	/// <summary>
	/// The player's stock of crystal boosters changed: true when one was spent on boosting a production slot.
	/// </summary>
	public class SignalOnBoostCountChanged : Signal<bool>
	{
	}
}
