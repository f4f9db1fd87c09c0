/*
 * Runs the trade soft tutorial over whichever production panel is open. On launch it queues five
 * steps. First an intro line, then a press on the first supply product in the visible mine or
 * factory panel, which completes when the player releases a product drag. Next a line pointing at
 * the requirement panel's supply product, which hides that panel on completion. Then the shop
 * opens through the trade button while the production panel is hidden, and a final line points at
 * the supply button. The panels are stored in fields at launch so the shop step's handler can hide
 * them later.
 */
using AllaVex.Engine.UI.Views.FactoryPanelView;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.PanelViews.PopUp;
using Assets.Scripts.Engine.UI.Views.Trade.Tabs;
using Assets.Scripts.GameLogic.MinePanel;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.MinePanel;
using System;
using UnityEngine;
using AllaVex.Engine.UI.Views.PlantPanelView;
using Assets.Scripts.Engine.Analytics;

namespace Assets.Scripts.GameLogic.SoftTutorial
{
    public class SoftTutorialViewTrade : SoftTutorialView
    {
        [SerializeField] GameObject _tradeButton;
        [SerializeField] GameObject _supplyButton;
        /// <summary>
        /// Supplies the target for the second line and is hidden once that line completes.
        /// </summary>
        [SerializeField] public RequirmentPanel _requirmentPanel;

        protected override SoftTutorialType SoftTutorialType { get { return SoftTutorialType.Trade; } }

        [Inject] public SignalOnProductDragPointerUp jSignalOnProductDragPointerUp { get; set; }

        private MinePanelView _minePanelView;
        private FactoryPanelView _factoryPanelView;

        protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
        {
            base.OnNeedToLaunchSoftTutorial(softTutorialType);
            var messageTrade1 = jInjectionBinder.GetInstance<TutorialActionMessage>();
            messageTrade1.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, null, true, this, new VeilParams { arrowMode = EArrowMode.Invisible }, null);
            messageTrade1.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_TRADE1"), ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt);
            ActionsToDoList.Add(messageTrade1);

            _minePanelView = UIManager.GetPanel<MinePanelView>();
            _factoryPanelView = UIManager.GetPanel<FactoryPanelView>();

            // The mine panel is checked first, so if both panels are visible the mine panel's
            // supply plane becomes the target.
            if (_minePanelView.Visible)
            {
                var actionPressTroublePlane = jInjectionBinder.GetInstance<TutorialActionPressButton>();
                actionPressTroublePlane.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, null, true, this, new VeilParams { arrowMode = EArrowMode.TopLeft }, _minePanelView.FindFirstSupplyProductPlane);
                actionPressTroublePlane.OnActivate = () =>
                {
                    // AddOnce inside OnActivate means the step completes at the first product-drag
                    // release after it becomes active, not at any earlier one.
                    jSignalOnProductDragPointerUp.AddOnce(() =>
                        {
                            actionPressTroublePlane.DoCompleteAction();
                        }
                    );
                };
                ActionsToDoList.Add(actionPressTroublePlane);
            }
            else if (_factoryPanelView.Visible)
            {
                var actionPressTroublePlane = jInjectionBinder.GetInstance<TutorialActionPressButton>();
                actionPressTroublePlane.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, null, true, this, new VeilParams { arrowMode = EArrowMode.TopLeft }, _factoryPanelView.FindFirstSupplyProductPlane);
                actionPressTroublePlane.OnActivate = () =>
                {
                    jSignalOnProductDragPointerUp.AddOnce(() =>
                        {
                            actionPressTroublePlane.DoCompleteAction();
                        }
                    );
                };
                ActionsToDoList.Add(actionPressTroublePlane);
            }
            else
            {
                // With neither panel visible there is no supply plane to target. Launch stops here
                // with an exception: the intro message is already queued, but the callback at the
                // end never runs.
                throw new NotImplementedException("Something wrong: mine and factory panels aren't visible, but one of them must be");
            }

            var messageTrade2 = jInjectionBinder.GetInstance<TutorialActionMessage>();
            messageTrade2.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, null, true, this, new VeilParams { arrowMode = EArrowMode.TopLeft }, _requirmentPanel.GetSupplyProduct);
            messageTrade2.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_TRADE2"), ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt);
            messageTrade2.OnComplete = () => 
            {
                _requirmentPanel.Hide();
            };
            ActionsToDoList.Add(messageTrade2);

            var actionShowShop = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            // The trade button is passed directly as the target object, not as a lookup delegate
            // as in the earlier steps. Other objects are not blocked.
            actionShowShop.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, _tradeButton, true, this, new VeilParams { arrowMode = EArrowMode.TopRight }, null);
            actionShowShop.IsBlockOtherObjects = false;
            actionShowShop.TargetPanelType = typeof(ShopPanelView);
            actionShowShop.OnActivate = () =>
                {
                    // Visibility is re-read when the step activates. If the mine panel is no
                    // longer visible, the factory panel is hidden whether or not it is shown.
                    if (_minePanelView.Visible)
                    {
                        _minePanelView.Hide();
                    }
                    else
                    {
                        _factoryPanelView.Hide();
                    }
                };
            ActionsToDoList.Add(actionShowShop);

            var messageTrade3 = jInjectionBinder.GetInstance<TutorialActionMessage>();
            messageTrade3.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, _supplyButton, true, this, new VeilParams { arrowMode = EArrowMode.TopLeft }, null);
            // Only this line uses the LeftBubbleUp position.
            messageTrade3.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_TRADE3"), ReplicCharacter.Girl, ReplicPosition.LeftBubbleUp, CharacterExpression.LookAt);
            ActionsToDoList.Add(messageTrade3);

            // Invoked once after all five steps are queued; it is the same callback each step
            // receives on completion.
            ActionCompletedCallback();
        }
    }
}
