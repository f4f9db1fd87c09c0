/*
 * Parameterless signal; listeners receive no arguments when it is dispatched.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.Common.Controllers.Signals
{
	public class SignalOnPopulationSatisfactionStateChanged : Signal
	{
	}
}
