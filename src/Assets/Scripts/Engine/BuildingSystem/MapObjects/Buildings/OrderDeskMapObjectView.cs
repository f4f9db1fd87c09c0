/*
 * Map view of the order desk building, which reports itself as not movable. AddListeners
 * subscribes to four injected signals and RemoveListeners unsubscribes the same handlers. Most
 * handlers refresh the attention marker, which stays hidden until the hard tutorial is completed.
 * Tapping the desk, or an attention tap for its sector while at most one panel is visible, opens
 * the order desk panel for that sector. The deliver signal is filtered by sector. It raises the
 * animation material's render queue from the building's depth, then plays the animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using UnityEngine;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using Facebook.Unity;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.City.Models;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.Orders;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class OrderDeskMapObjectView : Assets.Scripts.Engine.BuildingSystem.MapObjects.AMapBuildingView
{
    #region Inject

    [Inject]
    public SignalShowOrderDeskDeliverAnimation jSignalShowOrderDeskDeliverAnimation { get; set; }

    [Inject]
    public SignalOrdersLoadedFromServer jSignalOrdersLoadedFromServer { get; set; }

    [Inject]
    public SignalOnOrderRejected jSignalOnOrderRejected { get; set; }

    [Inject]
    public SignalOnSectorsOrderDeskAttentionTap jSignalOnSectorsOrderDeskAttentionTap { get; set; }

    #endregion

    public Animation DeliverAnimation;

    public Material AnimationMatarial;

    public bool isUseAnimationGlobalPosition = false;

    public Vector3 GlobalPosition;

    public override bool IsMovable
    {
        get { return false; }
    }

    protected override List<string> GetComponentsNames()
    {
        var retVal = base.GetComponentsNames();
        // Takes the drag component out of the names returned to the base class, in line with
        // IsMovable returning false.
        retVal.Remove("DragComponent");
        return retVal;
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        jSignalShowOrderDeskDeliverAnimation.AddListener(OnShowDeliverAnimationSignal);
        jSignalOrdersLoadedFromServer.AddListener(OnOrdersLoadedFromServerSignal);
        jSignalOnOrderRejected.AddListener(OnOrderRejectedSignal);
        jSignalOnSectorsOrderDeskAttentionTap.AddListener(OnSectorsOrderDeskAttentionTap);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        jSignalShowOrderDeskDeliverAnimation.RemoveListener(OnShowDeliverAnimationSignal);
        jSignalOrdersLoadedFromServer.RemoveListener(OnOrdersLoadedFromServerSignal);
        jSignalOnOrderRejected.RemoveListener(OnOrderRejectedSignal);
        jSignalOnSectorsOrderDeskAttentionTap.RemoveListener(OnSectorsOrderDeskAttentionTap);
    }

    protected override void ShowAttentionIfNeeded()
    {
        // During the hard tutorial the attention view is freed and the base check is skipped
        // entirely.
        if (jHardTutorial.IsTutorialCompleted == false)
        {
            AttentionComponent.FreeView(true);
            return;
        }

        base.ShowAttentionIfNeeded();
    }

    protected override void OnBuildingTap()
    {
        var panel = UIManager.GetPanel<OrderDeskPanelView>();
        panel.BusinessSector = MapBuildingModel.SectorId;
        panel.Show();
    }

    private void OnOrderRejectedSignal(IOrderSlot orderSlot, Id<IBusinessSector> sectorId)
    {
        ShowAttentionIfNeeded();
    }

    private void OnOrdersLoadedFromServerSignal()
    {
        ShowAttentionIfNeeded();
    }

    private void OnShowDeliverAnimationSignal(Id<IBusinessSector> businesSectorID)
    {
        // Every order desk view receives this signal, so other sectors' desks ignore it.
        if (businesSectorID != MapObjectModel.SectorId)
        {
            return;
        }
        if(AnimationMatarial != null)
        {
            // The queue starts just above Unity's transparent queue (3000) and follows the
            // building's depth; for example, Depth 12 gives 3013, and 3043 when the desk is
            // selected, so the animation draws over the raised selection.
            int renderQueue = 3000 + (int)Depth + 1;
            if (SelectComponent.IsSelected)
            {
                renderQueue += 30;
            }
            AnimationMatarial.renderQueue = renderQueue;
        }

        if (DeliverAnimation != null)
        {
            // When the flag is set, the animation is moved to a fixed world position before it
            // plays.
            if (isUseAnimationGlobalPosition)
            {
                DeliverAnimation.gameObject.transform.position = GlobalPosition;
            }
            DeliverAnimation.Play();
        }

        // The attention marker is refreshed after a delivery as well.
        ShowAttentionIfNeeded();
    }

    private void OnSectorsOrderDeskAttentionTap(Id<IBusinessSector> sector)
    {
        // The panel opens only for this desk's sector, and only when at most one panel is already
        // visible. The camera focuses on the desk before the panel opens.
        if (sector == MapBuildingModel.SectorId && jUIManager.VisiblePanels.Count <= 1)
        {
            jCamera.FocusOnMapObject(MapBuildingModel);
            var panel = UIManager.GetPanel<OrderDeskPanelView>();
            panel.BusinessSector = sector;
            panel.Show();
        }
    }
}
