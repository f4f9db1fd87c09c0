/*
 * Builds the happiness soft tutorial as a queue of six steps: an arrow pointing at the happiness
 * object, a plain message, and then four slides of the how-to panel, each advanced by the panel's
 * Next button. Each step comes from the injection binder and gets ActionCompletedCallback, the
 * shared look-at overlay and a localized line. Steps are appended to ActionsToDoList in the order
 * they are shown. The injected happiness data lets the first step cancel the whole tutorial when
 * happiness is already full. The how-to panel is shared state across the slides: the first slide
 * opens it and the fourth hides it when it completes.
 */
namespace Assets.Scripts.GameLogic.SoftTutorial
{
	using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.Happiness;
using System.Runtime.CompilerServices;
using UnityEngine;
    using UnityEngine.UI;

    public class SoftTutorialViewHappiness : SoftTutorialView
    {
        /// <summary>
        /// Read only in the first step's OnActivate, where TotalHappinessPercent is compared with
        /// 100.
        /// </summary>
        [Inject]
        public IHappinessData jHappinessData { get; set; }

        protected override SoftTutorialType SoftTutorialType =>
            SoftTutorialType.Happiness;

        /// <summary>
        /// Object the first step points its arrow at; it is assigned in the Inspector.
        /// </summary>
        [SerializeField]
        private UnityEngine.GameObject _happinessGameObject;
        [SerializeField]
        private UnityEngine.UI.Button _nextButton;
        [SerializeField]
        private UnityEngine.UI.Toggle _entertaimentFilterButton;
        /// <summary>
        /// Drives the four slide steps through Show, Hide and NextButton. It must be assigned
        /// before launch, because NextButton is read while the steps are built, not when they
        /// activate.
        /// </summary>
        [SerializeField]
        private HowToPanelAdvanced _howToPanelAdvanced;

        /// <summary>
        /// Runs the base launch handling, then builds all six steps. It ends with one direct
        /// ActionCompletedCallback call.
        /// </summary>
        protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
        {
            // Base handling runs before anything is added to ActionsToDoList.
            base.OnNeedToLaunchSoftTutorial(softTutorialType);

            // Only step with a visible arrow (EArrowMode.Left). It targets the happiness object.
            TutorialActionMessage actionTooltipHappiness = jInjectionBinder.GetInstance<TutorialActionMessage>();
            actionTooltipHappiness.Init(ActionCompletedCallback, 
                TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                _happinessGameObject,
                true,
                this,
                new VeilParams { arrowMode = EArrowMode.Left },
                null);
            // Checked when the step activates rather than when it is built, so happiness gained
            // before this point counts. A value of 100 or more cancels the tutorial view; 99 lets
            // it go on to the message step.
            actionTooltipHappiness.OnActivate = delegate
            {
                if (jHappinessData.TotalHappinessPercent >= 100)
                {
                    CancelTutorialView();
                }
            };
            actionTooltipHappiness.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_HAPPINESS1"),
                                    ReplicCharacter.Girl,
                                    ReplicPosition.Left,
                                    CharacterExpression.LookAt);
            ActionsToDoList.Add(actionTooltipHappiness);

            // Message-only step: no target object, the flag argument is false and the arrow is
            // hidden.
            TutorialActionMessage action1 = jInjectionBinder.GetInstance<TutorialActionMessage>();
            action1.Init(ActionCompletedCallback, 
                TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                null,
                false,
                this,
                new VeilParams { arrowMode = EArrowMode.Invisible },
                null);
            action1.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_HAPPINESS2"),
                                    ReplicCharacter.Girl,
                                    ReplicPosition.Left,
                                    CharacterExpression.LookAt);
            ActionsToDoList.Add(action1);

            // First slide. Its target is the panel's Next button, so the button is the object this
            // step is tied to.
            TutorialActionPressButton actionFirstSlide = jInjectionBinder.GetInstance<TutorialActionPressButton>();
            actionFirstSlide.Init(ActionCompletedCallback, 
                TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                _howToPanelAdvanced.NextButton.gameObject,
                true,
                this,
                new VeilParams { arrowMode = EArrowMode.Invisible },
                null);
            // Opening the panel on activation keeps it hidden during the first two steps. The
            // click listener is attached only from this point.
            actionFirstSlide.OnActivate = delegate
            {
                _howToPanelAdvanced.Show();
                // Listeners added to NextButton are not removed in this class, so later clicks
                // reach this handler again. The IsCompleted check makes those later calls do
                // nothing for this step.
                _howToPanelAdvanced.NextButton.onClick.AddListener(delegate
                {
                    if (!actionFirstSlide.IsCompleted)
                    {
                        actionFirstSlide.DoCompleteAction(false);
                    }
                });
            };
            actionFirstSlide.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_HAPPINESS3"),
                                    ReplicCharacter.Girl,
                                    ReplicPosition.Left,
                                    CharacterExpression.LookAt);
            ActionsToDoList.Add(actionFirstSlide);

            // Same pattern as the first slide, but without Show, because the first slide has
            // already opened the panel.
            TutorialActionPressButton actionSecondSlide = jInjectionBinder.GetInstance<TutorialActionPressButton>();
            actionSecondSlide.Init(ActionCompletedCallback,
                TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                _howToPanelAdvanced.NextButton.gameObject,
                true,
                this,
                new VeilParams { arrowMode = EArrowMode.Invisible },
                null);
            // Attaches this slide's own guarded listener to the same NextButton. The panel now
            // carries one listener per slide that has activated.
            actionSecondSlide.OnActivate = delegate
            {
                _howToPanelAdvanced.NextButton.onClick.AddListener(delegate
                {
                    if (!actionSecondSlide.IsCompleted)
                    {
                        actionSecondSlide.DoCompleteAction(false);
                    }
                });
            };
            actionSecondSlide.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_HAPPINESS4"),
                                    ReplicCharacter.Girl,
                                    ReplicPosition.Left,
                                    CharacterExpression.LookAt);
            ActionsToDoList.Add(actionSecondSlide);

            // Third slide. It repeats the guarded-listener pattern on the same button.
            TutorialActionPressButton actionThirdSlide = jInjectionBinder.GetInstance<TutorialActionPressButton>();
            actionThirdSlide.Init(ActionCompletedCallback, 
                TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                _howToPanelAdvanced.NextButton.gameObject,
                true,
                this,
                new VeilParams { arrowMode = EArrowMode.Invisible },
                null);
            actionThirdSlide.OnActivate = delegate
            {
                _howToPanelAdvanced.NextButton.onClick.AddListener(delegate
                {
                    if (!actionThirdSlide.IsCompleted)
                    {
                        actionThirdSlide.DoCompleteAction(false);
                    }
                });
            };
            actionThirdSlide.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_HAPPINESS5"),
                                    ReplicCharacter.Girl,
                                    ReplicPosition.Left,
                                    CharacterExpression.LookAt);
            ActionsToDoList.Add(actionThirdSlide);

            // Last slide. It differs from the others only by its OnComplete handler.
            TutorialActionPressButton actionFourthSlide = jInjectionBinder.GetInstance<TutorialActionPressButton>();
            actionFourthSlide.Init(ActionCompletedCallback, 
                    TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                    _howToPanelAdvanced.NextButton.gameObject,
                    true,
                    this,
                    new VeilParams { arrowMode = EArrowMode.Invisible },
                    null);
            actionFourthSlide.OnActivate = delegate
            {
                _howToPanelAdvanced.NextButton.onClick.AddListener(delegate
                {
                    if (!actionFourthSlide.IsCompleted)
                    {
                        actionFourthSlide.DoCompleteAction(false);
                    }
                });
            };
            // Hides the panel when the last slide completes, closing what the first slide opened.
            actionFourthSlide.OnComplete = delegate
            {
                _howToPanelAdvanced.Hide();
            };
            actionFourthSlide.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_HAPPINESS6"),
                                    ReplicCharacter.Girl,
                                    ReplicPosition.Left,
                                    CharacterExpression.LookAt);
            ActionsToDoList.Add(actionFourthSlide);

            // Called directly after the last Add, so all six steps are in ActionsToDoList when the
            // callback runs.
            ActionCompletedCallback();
        }

        /// <summary>
        /// Removes itself from BuildBuildingsButton, so it reacts to a single click, and then sets
        /// the overlay arrow to Invisible.
        /// </summary>
        private void OnOpenShopButtonClick()
        {
            TutorialViewSharedControls.BuildBuildingsButton.onClick.RemoveListener(OnOpenShopButtonClick);
            TutorialViewSharedControls.TutorialLookAtControllerOverlay.UpdateArrow(EArrowMode.Invisible);
        }
    }
}
