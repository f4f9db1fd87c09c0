/*
 * Sets up the hint for sending an order that can already be completed at the sector's order desk.
 * OnHintStarted acts only on its own hint type and adds a send-order action bound to the hint's
 * sector. On activation, that action centres the camera on the problem building, force-dispatches
 * the activation signal for it and turns off the pointer colliders. Every action in the list, the
 * new one included, is then made to depend on CheckOrders.
 */
using System;
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class HintTutorialViewYouAreReadyToCompleteOrder : HintTutorialView
    {
        private IHint _hint;
        public override HintType HintType                                => HintType.YouAreReadyToCompleteOrder;
        [Inject] public         IOrderDesks               jOrderDesks    { get; set; }
        [Inject]public          SignalForceOnActivateCall jSignalForceOnActivateCall { get; set; }
        public override void OnHintStarted(IHint hint, Action<Boolean> onComplete)
        {
            if (hint.HintType != HintType)
            {
                return;
            }

            base.OnHintStarted(hint, onComplete);
            _hint = hint;
            TutorialActionSendOrder actionSendOrder = jInjectionBinder.GetInstance<TutorialActionSendOrder>();
            actionSendOrder.InitExplicit(null, false, VeilParams.Default);
            // The hint's sector number is cast straight to the sector enum, so the two numberings
            // must line up.
            actionSendOrder.SectorID = (BusinessSectorsTypes) (_hint.TargetSector.Value);
            actionSendOrder.OnActivate += () =>
                                          {
                                              IMapObject activeMapObject = FindMapObjectByID(hint.TroubleBuildingID);
                                              if (activeMapObject != null)
                                              {
                                                  actionSendOrder.SetCamera(GetCorrectPosition(activeMapObject), CameraZoomValue);
                                              }
                                              // Dispatched even when no map object was found, in
                                              // which case it carries null.
                                              jSignalForceOnActivateCall.Dispatch(activeMapObject);
                                              actionSendOrder.IsLookerCollidersActive = false;
                                          };
            ActionsToDoList.Add(actionSendOrder);
            // Applied to the actions added by the base class as well as to the new send-order
            // action.
            foreach (TutorialAction hintItem in ActionsToDoList)
            {
                hintItem.SetDependencyWithAction(CheckOrders);
            }

            ActionCompletedCallback();
        }

        /// <summary>
        /// Returns false as soon as any slot on the target sector's desk has enough resources to
        /// complete. It returns true when no slot does, and also when the desk has no slots.
        /// </summary>
        private bool CheckOrders()
        {
            foreach (KeyValuePair<Int32, IOrderSlot> keyValuePair in jOrderDesks.OrderDesksDictionary[_hint.TargetSector.Value].OrderSlotsDictionary)
            {
                if (keyValuePair.Value.IsResourcesEnoughForComplete)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads .gameObject directly on the looked-up view, so a missing object ID ends in an
        /// exception rather than a null result.
        /// </summary>
        private GameObject FindTargetMapObject()
        {
            return jGameManager.GetMapView(_hint.TargetSector).GetMapObjectById(_hint.TroubleBuildingID).gameObject;
        }
    }
}
