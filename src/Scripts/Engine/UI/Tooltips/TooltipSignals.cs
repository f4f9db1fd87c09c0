/*
 * Signals requesting that a tooltip be shown for given TooltipData, or hidden.
 */
using Assets.Scripts.Engine.UI.Views.Tooltips;
using strange.extensions.signal.impl;

public class SignalOnNeedToShowTooltip : Signal<TooltipData>
{
}

public class SignalOnNeedToHideTooltip : Signal
{
}
