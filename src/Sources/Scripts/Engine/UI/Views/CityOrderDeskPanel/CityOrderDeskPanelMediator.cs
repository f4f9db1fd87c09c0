/*
 * Mediates the city order desk panel. Activation shows the view only for a functional order desk.
 * Ground taps, construction state changes and the end of the preloader cloud hide it, and a
 * dedicated signal shows it again. The building attention view is switched on when the panel
 * activates, and switched off on deactivation or when the building is not usable.
 */
using Assets.LanraRa.Input.InputController;
using Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Extensions;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;

public class CityOrderDeskPanelMediator : BuildingPanelMediator
{
    public override MapObjectintTypes TargetMapObjectTypeOfPanel
    {
        get
        {
            return MapObjectintTypes.CityOrderDesk;
        }
    }

    #region inject
    [Inject]
    public CityOrderDeskPanelView jView { get; set; }
    [Inject]
    public SignalShowCityOrderDeskView jSignalShowCityOrderDeskView { get; set; }
    [Inject]
    public IUIManager jUiManager { get; set; }
    [Inject]
    public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState { get; set; }
    [Inject]
    public SignalPreloaderCloudShowEnded jSignalPreloaderCloudShowEnded { get; set; }
    [Inject]
    public SignalOnGroundTap jSignalOnGroundTap { get; set; }
    #endregion

    protected override void OnActivate(IMapObject mapObject)
    {
        // Dispatched before the model check, so the not-functional path below must switch it off
        // again.
        jSingalSetActiveBuildingStatesAttentionView.Dispatch(true);

        var cityOrderDeskModel = mapObject as Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.CityOrderDesks.ICityOrderDeskMapBuilding;
        if (cityOrderDeskModel == null || cityOrderDeskModel.IsFunctional() == false)
        {
            HideWindow();
            jSingalSetActiveBuildingStatesAttentionView.Dispatch(false);
            return;
        }

        jView.Show();
    }

    public override void OnRegister()
    {
        base.OnRegister();

        jSignalOnGroundTap.AddListener(HideWindow);

        // The state value is ignored; any construction state change hides the view.
        jSignalOnConstructControllerChangeState.AddListener(b => jView.Hide());

        jSignalPreloaderCloudShowEnded.AddListener(() => jView.Hide());

        jSignalShowCityOrderDeskView.AddListener(() => jView.Show());
    }

    private void HideWindow()
    {
        // With a building selected, a ground tap leaves the panel open if that building's view
        // cannot be found or is in build mode; with none selected the panel closes.
        if (CurrentModel != null)
        {
            var buildingView = jGameManager.GetMapView(CurrentModel.SectorId).GetMapObjectById(CurrentModel.MapID);
            if (buildingView == null || buildingView.ConstructionController.IsBuildModeEnabled)
            {
                return;
            }
        }

        jView.Hide();
        OnDeactivate();
    }

    protected override void OnDeactivate()
    {
        // The attention-view signal is sent only while the panel is visible.
        if (!jView.Visible)
        {
            return;
        }

        jSingalSetActiveBuildingStatesAttentionView.Dispatch(false);
        jView.Hide();
    }
}
