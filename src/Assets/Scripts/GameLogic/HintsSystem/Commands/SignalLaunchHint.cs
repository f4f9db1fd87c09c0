/*
 * StrangeIoC signal that carries a hint together with a bool callback.
 */
using System;
using Assets.Scripts.GameLogic.HintsSystem;
using strange.extensions.signal.impl;

namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    public class SignalLaunchHint : Signal<IHint, Action<bool>>
    {
    }
}
