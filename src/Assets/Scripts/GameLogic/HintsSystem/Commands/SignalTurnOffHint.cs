/*
 * StrangeIoC signal that carries the hint to turn off; no members added.
 */
using Assets.Scripts.GameLogic.HintsSystem;
using strange.extensions.signal.impl;

namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
	public class SignalTurnOffHint : Signal<IHint>
	{
	}
}
