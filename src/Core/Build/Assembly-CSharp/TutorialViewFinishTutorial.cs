/*
 * Runs the closing step of the tutorial for either the industrial or the farm branch. After
 * waiting for the branch's sector, it plays a replic that starts fireworks and waits three seconds
 * before activating the quests button. It then guides a press on that button, which opens the
 * quest panel on the Town tab, and ends with a last replic.
 */
using System;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using UnityEngine;
using UnityEngine.UI;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.Engine.UI.Extensions.QuestPanel;
using AllaVex.GameLogic.Common.Controllers.Signals;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.Common.Controllers;

public class TutorialViewFinishTutorial : TutorialView
{
    [SerializeField]
    Button _openQuestsButton;
    
    public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
    {
        if (stepType != StepType.Industrial_FinishTutorial && stepType != StepType.Farm_FinishTutorial)
        {
            return;
        }

        base.OnTutorialStepStarted(stepType, onComplete);

        // isHeavy picks both the sector to wait for and the speaker: Girl on the industrial
        // branch, Engineer on the farm branch; the final replic is always spoken by Girl.
        var isHeavy = stepType == StepType.Industrial_FinishTutorial;
        AddWaitForTargetSectorIfNeedActions(isHeavy ? HeavyBusinesSectorID : FarmBusinesSectorID, false);
        AddOnlyReplicAction("TUTORIAL_SECTOR_6", isHeavy ? ReplicCharacter.Girl : ReplicCharacter.Engineer, 
                            ReplicPosition.LeftBubbleUp, CharacterExpression.Cool).OnComplete = () =>
        {
            jInjectionBinder.GetInstance<SignalOnFireworksStart>().Dispatch();
        };

        // The quests button is switched on only when this wait completes, so it is active before
        // the press action that targets it.
        AddWaitForSecondsAction(3F).OnComplete = () =>
        {
            _openQuestsButton.gameObject.SetActive(true);    
        };

        var pressAction = AddPressButtonAction(_openQuestsButton, EArrowMode.BottomRight);
        pressAction.SetReplic(LocalizationMLS.Instance.GetText("TUTORIAL_SECTOR_7"), isHeavy ? ReplicCharacter.Girl : ReplicCharacter.Engineer, ReplicPosition.Right, CharacterExpression.LookAt);
        pressAction.OnComplete = () =>
        {
            var panel = UIManager.GetPanel<QuestPanelView>();
            panel.ActivateTab(BusinessSectorsTypes.Town);            
        };

        // Fireworks are dispatched a second time when the press action activates, in addition to
        // after the first replic.
        pressAction.OnActivate = () =>
        {
            jInjectionBinder.GetInstance<SignalOnFireworksStart>().Dispatch();
        };

        AddOnlyReplicAction("TUTORIAL_SECTOR_8", ReplicCharacter.Girl, ReplicPosition.Right, CharacterExpression.Idle);
        ActionCompletedCallback();
    }
}
