using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.UI.Views.Bank
{
    /// <summary>A purchase of a bank item ended (paid or not); the text says what was bought.</summary>
    public class SignalOnBankItemPurchased : Signal<string>
    {
    }
}
