/*
 * Drives the food supply building panel. When a building is activated, it checks that the object
 * is a working supply-food building, stores its map ID, and fills and shows the view; otherwise it
 * deselects the building. While registered, it listens for attention-icon taps and electricity
 * changes. A tap on a building whose supply is not ready to collect is passed on as an ordinary
 * map object tap. If the building currently shown loses power, the panel closes. Deactivation
 * clears the stored ID before hiding, so later electricity events are ignored until the next
 * activation.
 */
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using AllaVex.Engine.UI.Extensions;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.FoodSupply;
using AllaVex.GameLogic.PlayerProfile.Models.Api;

public class FoodSupplyPanelMediator : BuildingPanelMediator
{
    #region Injects

    [Inject]
    public SignalOnSupplyFoodAttentionTap jSignalOnSupplyFoodAttentionTap { get; set; }

    [Inject]
    public FoodSupplyPanelView View { get; set; }

    [Inject]
    public SignalOnBuildingElectricityChanged jSignalOnBuildingElectricityChanged { get; set; }

    [Inject]
    public IUserCity jUserCity { get; set; }

    [Inject]
    public IFoodSupplyService jSupplyFoodInfoContainer { get; set; }

    #endregion

    #region Properties

    public override MapObjectintTypes TargetMapObjectTypeOfPanel
    {
        get
        {
            return MapObjectintTypes.SupplyFood;
        }
    }

    /// <summary>
    /// Map ID of the building the panel was activated for, or null while nothing is shown;
    /// OnElectricityChanged uses the null case to ignore events.
    /// </summary>
    private Id<IMapObject> _currentMapObjectID;


    #endregion

    #region BaseView

    public override void OnRegister()
    {
        base.OnRegister();
        jSignalOnSupplyFoodAttentionTap.AddListener(OnSupplyFoodAttentionTap);
        jSignalOnBuildingElectricityChanged.AddListener(OnElectricityChanged);
    }

    public override void OnRemove()
    {
        base.OnRemove();
        // The same method groups added in OnRegister must be removed here, or the signals keep
        // calling into a removed mediator.
        jSignalOnSupplyFoodAttentionTap.RemoveListener(OnSupplyFoodAttentionTap);
        jSignalOnBuildingElectricityChanged.RemoveListener(OnElectricityChanged);
    }

    #endregion

    #region  SignalCallbacks

    private void OnElectricityChanged(IMapObject mapObject, bool isEnabledEnergy)
    {
        if (_currentMapObjectID == null)
            return;

        if (View.Visible && !isEnabledEnergy && mapObject.MapID == _currentMapObjectID)
            DeselectObject(View);
    }

    private void OnSupplyFoodAttentionTap(ISupplyFoodMapBuilding building)
    {
        if (building == null)
            return;

        var foodSupplyInfo = building.FoodSupplyInfo;

        // A ready reward is left alone here; any other status is dispatched again as a map object
        // tap, so the normal selection flow reaches OnActivate.
        if (foodSupplyInfo.Status != SupplyFoodInfoStatus.ReadyToCollectReward)
        {
            var mapObjectView = jGameManager.GetMapView(building.SectorId).GetMapObjectById(building.MapID);
            jSignalOnMapObjectViewTap.Dispatch(mapObjectView);
        }
    }

    #endregion

    protected override void OnActivate(IMapObject mapObject)
    {
        jSingalSetActiveBuildingStatesAttentionView.Dispatch(true);

        var supplyFoodBuilding = mapObject as ISupplyFoodMapBuilding;
        
        // A non-supply or non-functional building is deselected and its ID is not stored, so
        // electricity events for it stay ignored.
        if (supplyFoodBuilding == null || !supplyFoodBuilding.IsFunctional())
        {
            DeselectObject(View);
            return;
        }
        _currentMapObjectID = mapObject.MapID;

        View.Init(supplyFoodBuilding);

        View.Show();
    }
    
    protected override void OnDeactivate()
    {
        _currentMapObjectID = null;

        if (!View.Visible)
            return;

        jSingalSetActiveBuildingStatesAttentionView.Dispatch(false);
        View.Hide();
    }
}
