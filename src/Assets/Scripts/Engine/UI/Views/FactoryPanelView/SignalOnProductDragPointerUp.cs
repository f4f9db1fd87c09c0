namespace AllaVex.Engine.UI.Views.FactoryPanelView
{
    using strange.extensions.signal.impl;

    /// <summary>
    /// The player let go of a product in a production panel (mine or factory); the trade soft tutorial waits for it.
    /// </summary>
    public class SignalOnProductDragPointerUp : Signal
    {
    }
}
