namespace Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo
{
    using strange.extensions.signal.impl;

    // Действие игрока с игровой валютой (трата или получение), для аналитики.
    public class SignalOnActionWithCurrency : Signal<CurrencyInfo>
    {
    }
}
