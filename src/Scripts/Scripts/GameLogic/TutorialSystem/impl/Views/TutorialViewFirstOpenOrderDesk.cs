/*
 * Builds the queue of tutorial actions for the first visit to the order desk, in either the farm
 * or the industrial sector. OnTutorialStepStarted ignores any other step type. For the two it
 * handles, it appends actions in this order: wait for the sector, two dialogue lines, open the
 * order desk panel, choose an order, and a closing line whose completion hides the panel. The
 * panel reference is fetched into a field before those actions are queued, and GetFirstOrder and
 * the closing callback both read it from there.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.OrderDeskPanel;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using UnityEngine;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
    public class TutorialViewFirstOpenOrderDesk : TutorialView
    {
        private OrderDeskPanelView _orderDeskPanelView;

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            // Returns before calling the base method for any step other than the farm or
            // industrial order-desk step, so no actions are queued for it.
            if (stepType != StepType.Industrial_FirstOpenOrderDesk && stepType != StepType.Farm_FirstOpenOrderDesk) return;
            base.OnTutorialStepStarted(stepType, onComplete);

            var isIndustrial = stepType == StepType.Industrial_FirstOpenOrderDesk;


            // The farm step waits for the farm sector and the industrial step for the heavy
            // sector. The speaking character follows the same split: Robot for industrial, Bot for
            // farm.
            AddWaitForTargetSectorIfNeedActions(!isIndustrial ? FarmBusinesSectorID : HeavyBusinesSectorID);

            // This is fetched here, at step start, because the choose-order action and the closing
            // callback both use this field.
            _orderDeskPanelView = UIManager.GetPanel<OrderDeskPanelView>();

            AddOnlyReplicAction(!isIndustrial
                                ? "TUTORIAL_SECTOR_0_FARM"
                                : "TUTORIAL_SECTOR_0_INDUSTRIAL", isIndustrial
                                                                     ? ReplicCharacter.Robot
                                                                     : ReplicCharacter.Bot, ReplicPosition.LeftBubbleUp, CharacterExpression.Cool);

            TutorialActionMessage actionMessage = AddOnlyReplicAction("TUTORIAL_SECTOR_1", isIndustrial
                                                    ? ReplicCharacter.Robot
                                                    : ReplicCharacter.Bot, ReplicPosition.Left, CharacterExpression.LookAt, false);

            // The camera target is computed when this line activates, not while the queue is
            // built, so the desk is looked up in the city at that moment. The same lookup runs
            // twice, once for MapPosition and once for Dimensions. For example, position (10, 4)
            // plus dimensions (3, 3) gives (13, 7).
            actionMessage.OnActivate = () =>
                                       {
                                           var startPos = jGameManager.CurrentUserCity.GetMapObjectInCityByType(MapObjectintTypes.OrderDesk,
                                               !isIndustrial
                                               ? FarmBusinesSectorID
                                               : HeavyBusinesSectorID).MapPosition + jGameManager.CurrentUserCity.GetMapObjectInCityByType(MapObjectintTypes.OrderDesk,
                                               !isIndustrial
                                               ? FarmBusinesSectorID
                                               : HeavyBusinesSectorID).Dimensions;
                                           actionMessage.SetCamera(startPos, 0.5f, 2.5f);
                                       };

            // FindOrderDeskGameObject is passed as a delegate, so the desk object is found when
            // the action runs, not now.
            AddShowPanelAction(typeof(OrderDeskPanelView), FindOrderDeskGameObject, MapObjectintTypes.OrderDesk, new Vector2(110, 30),
                new Vector2(0, 90), EArrowMode.TopLeft);

            // GetFirstOrder is also a delegate, so the order button is read from the panel only
            // once the choose-order action needs it.
            AddChooseOrderAction(_orderDeskPanelView, GetFirstOrder);

            // The panel is hidden only when this last line completes, not when the order is
            // chosen.
            AddOnlyReplicAction(!isIndustrial ? "TUTORIAL_SECTOR_2" : "TUTORIAL_SECTOR_2", isIndustrial
                                ? ReplicCharacter.Robot
                                : ReplicCharacter.Bot, ReplicPosition.Right, CharacterExpression.Attention, true).OnComplete =
                () => { _orderDeskPanelView.Hide(); };


            // Called only after every action has been appended.
            ActionCompletedCallback();
        }

        /// <summary>
        /// Returns the closed-box button of the first order stand. Index 0 throws if OrderBoxStands
        /// is empty when this runs.
        /// </summary>
        private GameObject GetFirstOrder()
        {
            return _orderDeskPanelView.OrderBoxStands[0].BoxClosedButton.gameObject;
        }
    }
}
