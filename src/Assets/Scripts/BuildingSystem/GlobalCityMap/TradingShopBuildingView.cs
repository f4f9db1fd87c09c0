/*
 * Trading shop building of the global sector. A tap while unlocked opens the trade view in shop
 * mode, leaves road-building mode and reports that the player opened a panel.
 */
using Assets.Scripts.Engine.UI.Views.Trade;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using UnityEngine;

namespace AllaVex.Engine.BuildingSystem.GlobalCityMap
{
    public class TradingShopBuildingView : AGlobalCityBuildingView
    {
        public TradingShopBuildingView()
        {
        }

        [Inject]
        public SignalBuildRoadModeChange jSignalBuildRoadModeChange { get; set; }
        [Inject]
        public Assets.LanraRa.UI.Core.Signals.OnPlayerOpenedPanelSignal jSignalOnPlayerOpenedPanel { get; set; }


        /// <summary>
        /// Follows the same sequence as the trading market; only the trade type passed differs.
        /// </summary>
        protected override void OnBuildingTap()
        {
            jUIManager.ShowPanel<TradeView>(TradeType.Shop);
            jSignalBuildRoadModeChange.Dispatch(false);
            jSignalOnPlayerOpenedPanel.Dispatch();
        }
    }
}
