namespace Assets.lanrara.UI.Extensions {
    /// <summary>Dispatched every frame while the button is held past the hover delay.</summary>
    public class SignalOnButtonHover : strange.extensions.signal.impl.Signal { }
}
