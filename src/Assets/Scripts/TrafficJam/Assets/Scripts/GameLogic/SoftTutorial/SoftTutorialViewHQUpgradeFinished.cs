/*
 * Queues a single message step after a headquarters upgrade, with no target object and the arrow
 * hidden. Once the step is in ActionsToDoList, the launch handler calls ActionCompletedCallback
 * directly. The base launch handling runs before the step is built.
 */
using Assets.Scripts.Engine.UI.Views;
using Assets.Scripts.GameLogic.SoftTutorial;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using UnityEngine;
using UnityEngine.UI;

public class SoftTutorialViewHQUpgradeFinished : SoftTutorialView
{
	protected override SoftTutorialType SoftTutorialType
	{
		get
		{
			return SoftTutorialType.HQUpgradeFinished;
		}
	}

	protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
	{
		base.OnNeedToLaunchSoftTutorial(softTutorialType);

		TutorialActionMessage actionNextMissionIsAddingOfCastle = jInjectionBinder.GetInstance<TutorialActionMessage>();
		actionNextMissionIsAddingOfCastle.Init(ActionCompletedCallback, 
			TutorialViewSharedControls.TutorialLookAtControllerOverlay, 
			null, 
			false, 
			this,
			new VeilParams { arrowMode = EArrowMode.Invisible }, 
			null);
		actionNextMissionIsAddingOfCastle.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_HQUPGRADE4"), 
													ReplicCharacter.Girl, 
													ReplicPosition.Left, 
													CharacterExpression.LookAt);
		ActionsToDoList.Add(actionNextMissionIsAddingOfCastle);

		// The direct call comes after Add, so the queue already holds the message when the
		// callback runs.
		ActionCompletedCallback();
	}
}
