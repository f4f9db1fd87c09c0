using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
    /// <summary>
    /// Сигнал на скрытие магазина строений.
    /// </summary>
    public class SignalHideBuildingsShopPanel : Signal
    {
        
    }
}
