using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using Assets.LanraRa.Utilities;
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
    /// <summary>
    /// Сигнал на показ магазина строений.
    /// </summary>
    public class SignalShowBuildingsShopPanel : Signal<Id<IBusinessSector>>
    {
        
    }
}
