namespace Assets.lanrara.UI.Extensions {
    /// <summary>Dispatched when the button is pressed (the hover begins).</summary>
    public class SignalOnButtonHoverStart : strange.extensions.signal.impl.Signal { }
}
