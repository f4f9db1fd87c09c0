/*
 * Runs the step that leads the player to the nano-gem reward for reaching level 2. It first queues
 * waits tied to the player's NanoGems count and to the LevelUpPanelView closing. It then queues
 * two replics around presses on the serialized info button and its close button.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.Engine.UI.Views.LevelUpPanel;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using UnityEngine;
using UnityEngine.UI;

public class TutorialViewClaimSecondLevelAward : TutorialView
{
    /// <summary>
    /// NanoGems threshold that the first and third waits compare against.
    /// </summary>
    public const int Level2NanoGems = 1;

    [SerializeField]
    Button _openNanoGemsInfoButton;
    [SerializeField]
    Button _closeNanoGemsButton;

    [Inject]
    public IPlayerProfile jPlayerProfile { get; set; }

    
    public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
    {
        if (stepType != StepType.ClaimSecondLevelAward)
        {
            return;
        }

        base.OnTutorialStepStarted(stepType, onComplete);

        // The lambda below captures this panel and checks its GameObject's activeSelf.
        var panel = UIManager.GetPanel<LevelUpPanelView>();

        // Each wait is linked through SetDependencyWithAction to a predicate: the first and third
        // check NanoGems >= Level2NanoGems, and the middle one checks that the level-up panel is
        // inactive.
        AddWaitForSecondsAction(3f ).SetDependencyWithAction(()=> jPlayerProfile.PlayerResources.NanoGems >= Level2NanoGems );
        AddWaitForPanelCloseAction(panel).SetDependencyWithAction(()=> !panel.gameObject.activeSelf);
        AddWaitForSecondsAction(5f).SetDependencyWithAction(()=> jPlayerProfile.PlayerResources.NanoGems >= Level2NanoGems );

        AddOnlyReplicAction("TUTORIAL_CITY_CHOOSE_SECTOR_6", ReplicCharacter.Girl, ReplicPosition.LeftBubbleUp, CharacterExpression.Cool, true).SetCamera(TutorialViewSharedControls.HQCameraPos);
        AddPressButtonAction(_openNanoGemsInfoButton);
        AddOnlyReplicAction("TUTORIAL_CITY_CHOOSE_SECTOR_7", ReplicCharacter.Girl, ReplicPosition.Right, CharacterExpression.LookAt);
        AddWaitForSecondsAction(1f);
        // The close button is pressed after a one-second pause following the info replic, with the
        // arrow at the bottom right.
        AddPressButtonAction(_closeNanoGemsButton, EArrowMode.BottomRight);
        ActionCompletedCallback();
    }
}
