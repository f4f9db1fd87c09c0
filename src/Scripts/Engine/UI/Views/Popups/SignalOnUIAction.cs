namespace Assets.Scripts.Engine.UI.Views.Popups
{
    using strange.extensions.signal.impl;

    /// <summary>
    /// Dispatched by the panels and popups when the player sees, closes or clicks one of their elements;
    /// the analytics sends it on as a UI interaction event.
    /// </summary>
    public class SignalOnUIAction : Signal<UiIteractionInfo>
    {
    }
}
