/*
 * Signal carrying the ValueSwitch whose selection a Prev or Next click changed.
 */
using strange.extensions.signal.impl;

namespace Assets.lanrara.UI.Extensions {
    public class SignalOnSwitchValueChanged : Signal<ValueSwitch> { }
}
