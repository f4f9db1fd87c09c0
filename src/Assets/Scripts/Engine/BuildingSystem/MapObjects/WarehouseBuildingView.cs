/*
 * Opens the warehouse panel when the building's upgrade attention marker is tapped. The camera
 * first focuses on the building, then the injected signal is dispatched with true.
 */
using AllaVex.Engine.UI.Extensions.MapObjects.Warehouse;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects
{
    public class WarehouseBuildingView : AMapBuildingView
    {
        [Inject]
        public SignalShowWarehousePanel jSignalShowWarehousePanel { get; set; }

        protected override void OnUpgradeAttentionTap()
        {
            jCamera.FocusOnMapObject(MapObjectModel);
            jSignalShowWarehousePanel.Dispatch(true);
        }
    }
}
