using Assets.Scripts.Engine.UI.Views.Bank;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Открыт банк на вкладке (для аналитики).
    public class SignalOnShowBankWindowAnalyt : Signal<StartTabType>
    {
    }
}
