/*
 * Signal carrying the application's paused state as a bool.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.GameManager
{
    public class SignalOnApplicationPause : Signal<bool> { }
}
