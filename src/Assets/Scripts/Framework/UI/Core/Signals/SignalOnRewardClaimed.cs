/*
 * StrangeIoC signal that passes an Achievement and a Transform to listeners.
 */
using AllaVex.GameLogic.Achievements.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.LanraRa.UI.Core.Signals
{
    public class SignalOnRewardClaimed :
        Signal<Achievement, Transform> { }
}
