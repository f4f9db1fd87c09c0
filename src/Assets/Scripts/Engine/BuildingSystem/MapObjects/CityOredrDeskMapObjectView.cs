/*
 * Fixed city order desk view that plays a delivery animation for its own sector and refreshes its
 * attention marker on order and truck events. Removing the drag component and returning false from
 * IsMovable keep the desk in place. Until the hard tutorial is completed, the attention view is
 * freed instead of going through the base logic. Tapping the attention marker opens the order desk
 * panel only when at most one panel is visible.
 */
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.Orders;
using UnityEngine;
using IOrderTruck = AllaVex.GameLogic.CityOrderDesk.IOrderTruck;

public class CityOrderDeskMapObjectView : AMapBuildingView
{
    /// <summary>
    /// Where the delivery animation object is moved before playing, used only when
    /// IsUseAnimationGlobalPosition is true.
    /// </summary>
    public Vector3 GlobalPosition;

    public Animation DeliverAnimation;

    /// <summary>
    /// Optional; its renderQueue is recomputed before each delivery animation.
    /// </summary>
    public Material AnimationMatarial;

    public bool IsUseAnimationGlobalPosition;

    public override bool IsMovable
    {
        get
        {
            return false;
        }
    }

    [Inject]
    public SignalOnOrderTruckTripFinished jSignalOnOrderTruckTripFinished { get; set; }

    [Inject]
    public SignalShowOrderDeskDeliverAnimation jSignalShowOrderDeskDeliverAnimation { get; set; }

    [Inject]
    public SignalOnCityOrdersLoadedSignal jSignalOnCityOrdersLoadedSignal { get; set; }

    [Inject]
    public SignalOnCityOrderSended jSignalOnCityOrderSended { get; set; }

    [Inject]
    public SignalOnCityOrderDeskAttentionTap jSignalOnCityOrderDeskAttentionTap { get; set; }

    protected override System.Collections.Generic.List<string> GetComponentsNames()
    {
        System.Collections.Generic.List<string> componentsNames = base.GetComponentsNames();
        // Dropping "DragComponent" goes together with IsMovable returning false.
        componentsNames.Remove("DragComponent");
        return componentsNames;
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        jSignalShowOrderDeskDeliverAnimation.AddListener(OnShowDeliverAnimationSignal);
        jSignalOnCityOrdersLoadedSignal.AddListener(OnOrdersLoadedFromServerSignal);
        jSignalOnCityOrderSended.AddListener(OnOrderHasBeenSended);
        jSignalOnOrderTruckTripFinished.AddListener(OnTruckTripFinished);
        jSignalOnCityOrderDeskAttentionTap.AddListener(OnCityOrderDeskAttentionTap);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        jSignalShowOrderDeskDeliverAnimation.RemoveListener(OnShowDeliverAnimationSignal);
        jSignalOnCityOrdersLoadedSignal.RemoveListener(OnOrdersLoadedFromServerSignal);
        jSignalOnCityOrderSended.RemoveListener(OnOrderHasBeenSended);
        jSignalOnOrderTruckTripFinished.RemoveListener(OnTruckTripFinished);
        jSignalOnCityOrderDeskAttentionTap.RemoveListener(OnCityOrderDeskAttentionTap);
    }

    protected override void ShowAttentionIfNeeded()
    {
        // During the hard tutorial the marker is freed with FreeView(true), and the base check is
        // skipped.
        if(jHardTutorial.IsTutorialCompleted == false)
        {
            AttentionComponent.FreeView(true);
        }
        else
        {
            base.ShowAttentionIfNeeded();
        }
    }

    /// <summary>
    /// Empty override: tapping the desk while it is locked does nothing here.
    /// </summary>
    protected override void OnLockedBuildingTap()
    {

    }

    private void OnTruckTripFinished(int obj)
    {
        ShowAttentionIfNeeded();
    }

    private void OnOrderHasBeenSended(IOrderTruck truck)
    {
        ShowAttentionIfNeeded();
    }

    private void OnOrdersLoadedFromServerSignal()
    {
        ShowAttentionIfNeeded();
    }

    private void OnShowDeliverAnimationSignal(Id<IBusinessSector> businesSectorID)
    {
        // The deliver signal carries a sector id, and only the desk whose model is in that sector
        // reacts.
        if (businesSectorID!=MapObjectModel.SectorId)
        {
            return;
        }

        if (AnimationMatarial!=null)
        {
            // The queue is 3000 plus the truncated Depth plus 1, with 30 more when selected. For
            // example, a Depth of 12 gives 3013, or 3043 when selected.
            int queue = 3000 + (int)Depth + 1;
            queue += SelectComponent.IsSelected == true ? 30 : 0;
            AnimationMatarial.renderQueue = queue;
        }

        if (DeliverAnimation!=null)
        {
            // Without this flag, the animation plays wherever its object already is.
            if (IsUseAnimationGlobalPosition)
            {
                DeliverAnimation.gameObject.transform.position = GlobalPosition;
            }
            DeliverAnimation.Play();
        }
        ShowAttentionIfNeeded();
    }

    private void OnCityOrderDeskAttentionTap()
    {
        // The panel opens only when zero or one panels are visible, so the tap does not stack it
        // over other open panels.
        if (jUIManager.VisiblePanels.Count<=1)
        {
            jCamera.FocusOnMapObject(MapBuildingModel);
            CityOrderDeskPanelView guiPanelView = UIManager.GetPanel<CityOrderDeskPanelView>();
            guiPanelView.Show();
   
        }
    }
}
