/*
 * Parameterless signal that HoverEventTrigger dispatches on every pointer release.
 */
namespace Assets.lanrara.UI.Extensions {
    public class SignalOnButtonHoverEnd : strange.extensions.signal.impl.Signal { }
}
