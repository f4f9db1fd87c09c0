/*
 * Global-sector casino building that opens the casino panel, with a null argument, when tapped
 * while unlocked.
 */
using AllaVex.Engine.UI.Views.Casino;

namespace AllaVex.Engine.BuildingSystem.GlobalCityMap
{
    public class CasinoBuildingView : AGlobalCityBuildingView
    {
        public CasinoBuildingView()
        {
        }

        protected override void OnBuildingTap()
        {
            jUIManager.ShowPanel<CasinoPanelView>(null);
        }
    }
}
