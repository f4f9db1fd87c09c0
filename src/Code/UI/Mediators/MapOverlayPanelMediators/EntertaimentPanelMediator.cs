/*
 * Drives the entertainment building info panel. OnActivate records the selected object's id; a
 * building that is not functional is deselected at once, otherwise the view is filled, shown, and
 * the happiness layout signal is dispatched. Taps on the ground, locked sub-sectors, non-playable
 * buildings or other object types hide the view, and so does any other panel opening, except this
 * panel's own views and the tutorial blockers. When the selected building loses electricity while
 * the view is visible, it is deselected. OnDeactivate clears the id, hides the layout and hides
 * the view.
 */
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.LanraRa.Input;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.Engine.UI.Extensions;
using AllaVex.Engine.UI.Views.Entertaiment;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using Assets.LanraRa.Utilities;

public class EntertainmentPanelMediator : BuildingPanelMediator
{
    public EntertainmentPanelMediator() { }
    
    /// <summary>
    /// Holds the selected object's id, or null when nothing is selected; OnElectricityChanged uses
    /// it to match events against the selection.
    /// </summary>
    private Id<IMapObject> _currentMapObjectID;
    
    [Inject] public EntertaimentPanelView View { get; set; }
    [Inject] public SignalShowHappinessAoeLayout SignalShowHappinessAoeLayout { get; set; }
    [Inject] public SignalHideHappinessAoeLayout SignalHideHappinessAoeLayout { get; set; }
    [Inject] public Assets.LanraRa.Input.InputController.SignalOnLockedSubSectorTap jSignalOnLockedSubSectorTap { get; set; }
    [Inject] public Assets.LanraRa.Input.InputController.SignalOnNonPlayableBuildTap jSignalOnNonPlayableBuildTap { get; set; }
    [Inject] public Assets.LanraRa.Input.InputController.SignalOnGroundTap jSignalOnGroundTap { get; set; }
    [Inject] public SignalOnShownPanel jSignalOnShownPanel { get; set; }
    [Inject] public SignalOnBuildingElectricityChanged jSignalOnBuildingElectricityChanged { get; set; }

    public override AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes TargetMapObjectTypeOfPanel
    {
        get { return AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.MapObjectintTypes.EntertainmentBuilding; }
    }

    public override void OnRegister()
    {
        base.OnRegister();
        
        jSignalOnGroundTap.AddListener(OnGroundTap);
        jSignalOnLockedSubSectorTap.AddListener(OnLockedSectorTap);
        jSignalOnNonPlayableBuildTap.AddListener(OnNonPlaybleViewTap);
        jSignalOnMapObjectViewTap.AddListener(OnTapView);
        jSignalOnShownPanel.AddListener(OnUiPanelOpened);
        jSignalOnBuildingElectricityChanged.AddListener(OnElectricityChanged);
    }

    private void OnUiPanelOpened(UIPanelView panelView)
    {
        // Tutorial overlays are exempt so that a tutorial step can appear over the panel without
        // closing it.
        if (panelView is EntertaimentPanelView ||
            panelView is EntertaimentAoeLayoutPanelView ||
            panelView is TutorialFullUIBlocker ||
            panelView is TutorialLookAtController)
            return;
        
        if (View.Visible)
            View.Hide();
    }

    private void OnElectricityChanged(IMapObject mapObject, bool isEnabledEnergy)
    {
        if (_currentMapObjectID == null) // if nothing selected now, return
            return;
        
        // Only a power loss (false) on the selected building while the view is visible triggers
        // deselection; a power gain or a change on another building is ignored.
        if (View.Visible && !isEnabledEnergy && mapObject.MapID == _currentMapObjectID)
        {
            DeselectObject(View);
        }
    }

    void OnTapView(MapObjectView mapObjectView)
    {
        // A view with no model is treated as a tap on a different type; a tap on another
        // entertainment building leaves the view as it is here.
        if (mapObjectView.MapObjectModel == null || mapObjectView.MapObjectModel.MapObjectType != TargetMapObjectTypeOfPanel)
        {
            if(View.Visible)
                View.Hide();
        }
    }

    private void OnNonPlaybleViewTap(NonPlayableBuildingView nonPlayableBuildingView)
    {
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

    protected override void OnActivate(IMapObject mapObject)
    {
        // The id is stored before the type check, so even an object that is not an entertainment
        // building becomes the current selection.
        _currentMapObjectID = mapObject.MapID;
        var entertainmentBuilding = mapObject as AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.IEntertainmentBuilding;
        if (entertainmentBuilding == null)
            return;
        
        // A non-functional building is never shown; it is deselected straight away instead.
        if (!entertainmentBuilding.IsFunctional())
        {
            DeselectObject(View);   
            return;
        }

        // Init runs before Show so the name and tracked map view are already set when Update
        // starts positioning the panel.
        View.Init(entertainmentBuilding);
        View.Show();
        SignalShowHappinessAoeLayout.Dispatch(entertainmentBuilding);
    }

    protected override void OnDeactivate()
    {
        // The id is cleared first, so later electricity events find no selection. The hide-layout
        // signal goes out even when the view is already hidden; when the view is visible,
        // View.Hide sends it a second time.
        _currentMapObjectID = null;
        SignalHideHappinessAoeLayout.Dispatch();
        
        if (!View.Visible)
            return;
        
        View.Hide();
    }
}
