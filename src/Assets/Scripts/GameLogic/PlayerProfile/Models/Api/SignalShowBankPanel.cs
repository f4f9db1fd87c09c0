using Assets.Scripts.Engine.UI.Views.Bank;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.PlayerProfile.Models.Api
{
    /// <summary>
    /// Opens the bank on the tab given (soft currency, hard currency, gems).
    /// </summary>
    public class SignalShowBankPanel : Signal<StartTabType>
    {
    }
}
