/*
 * Builds the laboratory soft tutorial as eight queued steps in display order. These are two
 * messages, a step tied to the laboratory start button, two more messages, a step that starts the
 * boost-production how-to with the next button as target, and two closing messages. Each step
 * comes from the injection binder with ActionCompletedCallback and the shared overlay. A direct
 * callback call follows the last Add. Only the start-button step can complete by itself, which
 * happens when its button is unavailable at activation.
 */
using Assets.Scripts.Engine.UI.Views;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameLogic.SoftTutorial
{
	public class SoftTutorialViewLaboratory : SoftTutorialView
	{
		/// <summary>
		/// Target of the press step. Its active and enabled state when the step activates decides
		/// whether the step waits for a click.
		/// </summary>
		[SerializeField]
		private Button _laboratoryStartButton;
		/// <summary>
		/// Target object for the how-to step.
		/// </summary>
		[SerializeField]
		private Button _nextButton;

		protected override SoftTutorialType SoftTutorialType
		{
			get
			{
				return SoftTutorialType.Laboratory;
			}
		}

		protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
		{
			// Base handling runs before any step is added to ActionsToDoList.
			base.OnNeedToLaunchSoftTutorial(softTutorialType);

			TutorialActionMessage actionFirstText = jInjectionBinder.GetInstance<TutorialActionMessage>();
			actionFirstText.Init(ActionCompletedCallback,
				TutorialViewSharedControls.TutorialLookAtControllerOverlay,
				null,
				false,
				this,
				new VeilParams { arrowMode = EArrowMode.Invisible },
				null);
			actionFirstText.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_LAB1"),
									        ReplicCharacter.Girl,
									        ReplicPosition.Left,
									        CharacterExpression.LookAt);
			ActionsToDoList.Add(actionFirstText);

			TutorialActionMessage actionSecondText = jInjectionBinder.GetInstance<TutorialActionMessage>();
			actionSecondText.Init(ActionCompletedCallback,
				TutorialViewSharedControls.TutorialLookAtControllerOverlay,
				null,
				false,
				this,
				new VeilParams { arrowMode = EArrowMode.Invisible },
				null);
			actionSecondText.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_LAB2"),
										ReplicCharacter.Girl,
										ReplicPosition.Left,
										CharacterExpression.LookAt);
			ActionsToDoList.Add(actionSecondText);

			// Uses EArrowMode.Left, while every message step here hides the arrow.
			TutorialActionPressButton actionPressStartResearchButton = jInjectionBinder.GetInstance<TutorialActionPressButton>();
			actionPressStartResearchButton.Init(ActionCompletedCallback,
				TutorialViewSharedControls.TutorialLookAtControllerOverlay,
				_laboratoryStartButton.gameObject,
				true,
				this,
				new VeilParams { arrowMode = EArrowMode.Left },
				null);
			// Decided at activation: an inactive or disabled button cannot be clicked, so the step
			// completes at once rather than waiting. Otherwise a click listener completes it.
			actionPressStartResearchButton.OnActivate = delegate
			{
				if (_laboratoryStartButton.isActiveAndEnabled)
				{
					_laboratoryStartButton.onClick.AddListener(delegate
					{
						actionPressStartResearchButton.DoCompleteAction(false);
					});
				}
				else
				{
					actionPressStartResearchButton.DoCompleteAction(false);
				}
			};
			ActionsToDoList.Add(actionPressStartResearchButton);

			TutorialActionMessage actionThirdText = jInjectionBinder.GetInstance<TutorialActionMessage>();
			actionThirdText.Init(ActionCompletedCallback,
				TutorialViewSharedControls.TutorialLookAtControllerOverlay,
				null,
				false,
				this,
				new VeilParams { arrowMode = EArrowMode.Invisible },
				null);
			actionThirdText.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_LAB3"),
										ReplicCharacter.Girl,
										ReplicPosition.Left,
										CharacterExpression.LookAt);
			ActionsToDoList.Add(actionThirdText);

			TutorialActionMessage actionFourthText = jInjectionBinder.GetInstance<TutorialActionMessage>();
			actionFourthText.Init(ActionCompletedCallback,
				TutorialViewSharedControls.TutorialLookAtControllerOverlay,
				null,
				false,
				this,
				new VeilParams { arrowMode = EArrowMode.Invisible },
				null);
			actionFourthText.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_LAB4"),
										ReplicCharacter.Girl,
										ReplicPosition.Left,
										CharacterExpression.LookAt);
			ActionsToDoList.Add(actionFourthText);

			// No SetReplic call is made for this step, unlike the message steps. Its target is the
			// next button.
			TutorialActionHowToShowed actionDisplayedHowtoBoostAnimation = jInjectionBinder.GetInstance<TutorialActionHowToShowed>();
			actionDisplayedHowtoBoostAnimation.Init(ActionCompletedCallback, 
				TutorialViewSharedControls.TutorialLookAtControllerOverlay, 
				_nextButton.gameObject, 
				true, 
				this,
				new VeilParams { arrowMode = EArrowMode.Invisible }, 
				null);
			// Starts the boost-production how-to through the shared HowToController when the step
			// activates.
			actionDisplayedHowtoBoostAnimation.OnActivate = delegate
			{
				TutorialViewSharedControls.HowToController.ShowHowToBoostProduction();
			};
			ActionsToDoList.Add(actionDisplayedHowtoBoostAnimation);

			// The two closing messages follow the how-to step.
			TutorialActionMessage actionFifthText = jInjectionBinder.GetInstance<TutorialActionMessage>();
			actionFifthText.Init(ActionCompletedCallback,
				TutorialViewSharedControls.TutorialLookAtControllerOverlay,
				null,
				false,
				this,
				new VeilParams { arrowMode = EArrowMode.Invisible },
				null);
			actionFifthText.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_LAB5"),
										ReplicCharacter.Girl,
										ReplicPosition.Left,
										CharacterExpression.LookAt);
			ActionsToDoList.Add(actionFifthText);

			TutorialActionMessage actionSixText = jInjectionBinder.GetInstance<TutorialActionMessage>();
			actionSixText.Init(ActionCompletedCallback,
				TutorialViewSharedControls.TutorialLookAtControllerOverlay,
				null,
				false,
				this,
				new VeilParams { arrowMode = EArrowMode.Invisible },
				null);
			actionSixText.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_LAB6"),
										ReplicCharacter.Girl,
										ReplicPosition.Left,
										CharacterExpression.LookAt);
			ActionsToDoList.Add(actionSixText);

			// Runs after all eight Adds, so the full queue exists when the callback runs.
			ActionCompletedCallback();
		}
	}
}
