/*
 * Parameterless Strange signal with its own type so it can be bound and injected.
 */
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Views.Casino
{
	public class SignalOnFreeSpinCompleted : Signal
	{
		public SignalOnFreeSpinCompleted()
		{
		}
	}
}
