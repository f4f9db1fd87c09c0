/*
 * Signal types for HUD events; each type parameter is the payload its listeners receive, such as a
 * visibility flag or a currency amount.
 */
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.UI.Views.Hud
{
    public class SignalOnRoadControlsSetVisible : Signal<bool> {}

	public class OnHudBottomPanelIsVisibleSignal : Signal<bool> {}

    public class OnPlayerTooltipClickSignal:Signal{}

    public class SignalOnHudViewSoftCurrencyUpdated : Signal<int> { }

    public class SignalOnHudViewHardCurrencyUpdated : Signal<int> { }
}
