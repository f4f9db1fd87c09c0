/*
 * Guides the player through completing an order in two queued steps: opening the order desk panel,
 * then sending an order. The first step moves the camera to the hint's trouble building on
 * activation. The second step subscribes to the order-completed signal only when it activates, and
 * completes when the first order completion arrives after that. ActionCompletedCallback runs once
 * both steps are queued.
 */
using Assets.LanraRa.UI.Core;
using Assets.Scripts.Engine.UI.Views.OrderDeskPanel;
using Assets.Scripts.GameLogic.ReplicsSystem.impl;
using Assets.Scripts.GameLogic.ScreenEffectsSystem;
using Assets.Scripts.GameLogic.ScreenEffectsSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using Assets.Scripts.GameLogic.TutorialSystem.views;
using Assets.Scripts.Utils.Analytics.Data;
using AllaVex.Engine.UI.GamePanel;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.Orders;
using System;
using Assets.LanraRa.Utilities;

namespace Assets.Scripts.GameLogic.HintsSystem
{
    public class HintViewYouAreReadyToCompleteOrder : HintView
    {
        /// <summary>
        /// The signal is subscribed to inside the send step's activation callback rather than when
        /// the hint starts.
        /// </summary>
        [Inject]
        public SignalOnOrderCompleted jSignalOnOrderCompleted { get; set; }

        public override HintType HintType
        {
            get { return HintType.YouAreReadyToCompleteOrder; }
        }

        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            if (hint.HintType != HintType)
            {
                return;
            }

            base.OnHintStarted(hint, onComplete);

            TutorialActionShowPanel actionOpenOrderDesk = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            actionOpenOrderDesk.TargetPanelType = typeof(OrderDeskPanelView);
            actionOpenOrderDesk.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, null, false, this);
            // Unlike the other panel hints, this step has no highlighted button; it only aims the
            // camera, and skips that when the building is missing.
            actionOpenOrderDesk.OnActivate = () =>
            {
                IMapObject troubleBuildingMapObject = FindMapObjectByID(hint.TroubleBuildingID);
                if (troubleBuildingMapObject == null)
                {
                    return;
                }
                actionOpenOrderDesk.SetCamera(troubleBuildingMapObject.MapPosition + troubleBuildingMapObject.Dimensions, CameraZoomValue);
            };
            ActionsToDoList.Add(actionOpenOrderDesk);

            // A plain TutorialAction is used here, so completion depends only on the signal
            // handler below.
            TutorialAction actionSendOrder = jInjectionBinder.GetInstance<TutorialAction>();
            actionSendOrder.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, null, false, this, VeilParams.Default);
            actionSendOrder.OnActivate = delegate ()
            {
                // The delegate variable is declared as null first so that the handler can refer to
                // itself when it unsubscribes.
                Action<IOrderSlot, Id<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector>> onOrderCompleted = null;
                onOrderCompleted = delegate (IOrderSlot slot, Id<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector> sectorID)
                {
                    // The handler unsubscribes before completing, so the step completes once; any
                    // order completion counts, whatever its slot or sector.
                    jSignalOnOrderCompleted.RemoveListener(onOrderCompleted);
                    actionSendOrder.DoCompleteAction(false);
                };
                jSignalOnOrderCompleted.AddListener(onOrderCompleted);
            };
            ActionsToDoList.Add(actionSendOrder);

            ActionCompletedCallback();
        }
    }
}
