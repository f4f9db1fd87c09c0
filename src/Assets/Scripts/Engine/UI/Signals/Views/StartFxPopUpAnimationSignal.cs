/*
 * Signal carrying a popup message, its duration in seconds and an FxPanelType.
 */
using strange.extensions.signal.impl;

public class StartFxPopUpAnimationSignal : Signal<string, float, FxPanelType>
{

}
