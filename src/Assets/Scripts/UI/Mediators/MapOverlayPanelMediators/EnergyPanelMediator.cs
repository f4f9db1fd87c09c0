/*
 * Drives the power plant info panel and keeps it closed whenever the player's attention moves
 * elsewhere. On activation it casts the map object to a power plant, fills and shows the view, and
 * then dispatches the signal that shows the plant's area-of-effect layout. OnRegister subscribes
 * to ground, locked sub-sector, non-playable building and map object taps, and to the panel-shown
 * signal. Each of these hides the view if it is visible. Hiding goes through EnergyPanelView.Hide,
 * which also sends the signal that hides the layout.
 */
using Assets.LanraRa.Input;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Extensions;
using AllaVex.Engine.UI.Views.Energy;

public class EnergyPanelMediator : BuildingPanelMediator
{
    public EnergyPanelMediator()
    {
    }

    [Inject] public EnergyPanelView View { get; set; }
    [Inject] public SignalShowEnergyAoeLayout ShowEnergyAoeLayout { get; set; }
    [Inject] public Assets.LanraRa.Input.InputController.SignalOnLockedSubSectorTap jSignalOnLockedSubSectorTap { get; set; }
    [Inject] public Assets.LanraRa.Input.InputController.SignalOnNonPlayableBuildTap jSignalOnNonPlayableBuildTap { get; set; }
    [Inject] public Assets.LanraRa.Input.InputController.SignalOnGroundTap jSignalOnGroundTap { get; set; }
    [Inject] public SignalOnShownPanel jSignalOnShownPanel { get; set; }

    /// <summary>
    /// OnTapView compares the tapped object's type against this value, so a tap on any other object
    /// type closes the panel.
    /// </summary>
    public override AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes TargetMapObjectTypeOfPanel
    {
        get { return AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.PowerPlant; }
    }
    

    protected override void OnActivate(AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject mapObject)
    {
        // Objects that are not power plants are ignored and leave the panel in whatever state it
        // already had.
        var powerObject = mapObject as AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.IPowerPlantMapObject;
        if (powerObject == null)
            return;
        
        // Init runs before Show because it resolves the building's screen position, so the panel
        // appears in the right place on its first visible frame.
        View.Init(powerObject);
        View.Show();
        ShowEnergyAoeLayout.Dispatch(powerObject);
    }

    protected override void OnDeactivate()
    {
        
    }

    public override void OnRegister()
    {
        base.OnRegister();
        
        jSignalOnGroundTap.AddListener(OnGroundTap);
        jSignalOnLockedSubSectorTap.AddListener(OnLockedSectorTap);
        jSignalOnNonPlayableBuildTap.AddListener(OnNonPlaybleViewTap);
        jSignalOnMapObjectViewTap.AddListener(OnTapView);
        jSignalOnShownPanel.AddListener(OnUiPanelOpened);
    }

    private void OnUiPanelOpened(UIPanelView uiPanelView)
    {
        // The energy panel and its layout panel are exempt, so opening the layout alongside this
        // panel does not close it; any other panel hides it.
        if (uiPanelView is EnergyPanelView || uiPanelView is EnergyLayoutPanelView)
            return;
        
        if (View.Visible)
            View.Hide();
    }

    void OnTapView(MapObjectView mapObjectView)
    {
        // A view with no model counts as a tap on something else. A tap on another power plant
        // falls through, so this handler leaves the panel open in that case.
        if (mapObjectView.MapObjectModel == null || mapObjectView.MapObjectModel.MapObjectType != TargetMapObjectTypeOfPanel)
        {
            if(View.Visible)
                View.Hide();
        }
    }

    private void OnNonPlaybleViewTap(NonPlayableBuildingView nonPlayableBuildingView)
    {
        // Each tap handler checks Visible first, so Hide, and with it the hide-layout signal, only
        // runs when the panel is actually open.
        if (View.Visible)
            View.Hide();
    }

    private void OnLockedSectorTap(LockedSubSectorView lockedSubSectorView)
    {
        if (View.Visible)
            View.Hide();
    }
    
    private void OnGroundTap()
    {
        if (View.Visible)
            View.Hide();
    }
}
