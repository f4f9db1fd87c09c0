/*
 * Parameterless StrangeIoC signal; listeners receive no data when it is dispatched.
 */
using strange.extensions.signal.impl;

namespace Assets.LanraRa.UI.Core.Signals
{
    public class OnPlayerOpenedPanelSignal : Signal { }
}
