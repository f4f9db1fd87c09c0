/*
 * Builds a hint that guides the player to claim a quest reward through the quests panel. The base
 * start supplies the first action; while it is active, hint-button clicks toggle an overlay
 * pointing at the quests button. A show-panel step for the quest panel and a quest-claim step for
 * the hint's quest follow, and both earlier steps take the claim step's completion check as their
 * dependency.
 */
using System;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.Utilities;
using AllaVex.Engine.UI.Extensions.QuestPanel;
using strange.extensions.mediation.impl;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using ActionClaimQuestAward = AllaVex.GameLogic.TutorialAndHintsSystem.Common.TutorialActionClaimQuestAward;
using ActionShowPanel = AllaVex.GameLogic.TutorialAndHintsSystem.Common.TutorialActionShowPanel;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class HintTutorialViewClaimRewardForQuest : HintTutorialView
    {
        #region Inject

        [Inject]
        public SignalOnHintButtonClick jSignalOnHintButtonClick { get; set; }
        [Inject]
        public SignalOnUiTap jSignalOnUiTap { get; set; }

        #endregion

        public GameObject QuestsButton;

        public override HintType HintType => HintType.ClaimRewardForQuest;

        /// <summary>
        /// True shows the overlay and points it at QuestsButton; false hides it.
        /// </summary>
        public void PhoneButtonClick(bool isPhonePicked)
        {
            if (isPhonePicked)
            {
                jTutorialViewSharedControls.TutorialLookAtControllerOverlay.Show();
                jTutorialViewSharedControls.TutorialLookAtControllerOverlay.LookAtUIObject(QuestsButton);
            }
            else
                jTutorialViewSharedControls.TutorialLookAtControllerOverlay.Hide();
        }

        public override void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            if (hint.HintType != HintType)
                return;

            base.OnHintStarted(hint, onComplete);


            // Index 0 is read right after the base call, so the list must already hold an action
            // there. Subscribing on activation and unsubscribing on completion keeps
            // PhoneButtonClick live only while that step runs.
            ActionsToDoList[0].OnActivate += () =>
            {
                jTutorialViewSharedControls.TutorialLookAtControllerOverlay.Hide();
                jSignalOnHintButtonClick.AddListener(PhoneButtonClick);
            };

            ActionsToDoList[0].OnComplete += () =>
            {
                jSignalOnHintButtonClick.RemoveListener(PhoneButtonClick);
            };

            var actionOpenQuests = jInjectionBinder.GetInstance<ActionShowPanel>();
            actionOpenQuests.TargetPanelType = typeof(QuestPanelView);
            actionOpenQuests.Init(QuestsButton, true, new VeilParams { PointerMode = PointerMode.Tap });
            actionOpenQuests.IsLookerCollidersActive = false;
            actionOpenQuests.OnActivate += () =>
            {
                // The first UI tap after the panel step activates hides the overlay.
                jSignalOnUiTap.AddOnce((_) =>
                {
                    jTutorialViewSharedControls.TutorialLookAtControllerOverlay.Hide();
                });
            };
            ActionsToDoList.Add(actionOpenQuests);


            var actionRequireToBuyBuildings = jInjectionBinder.GetInstance<ActionClaimQuestAward>();
            actionRequireToBuyBuildings.InitExplicit(null);
            actionRequireToBuyBuildings.QuestsListToNeedComplete.Add(hint.TargetQuestID);
            ActionsToDoList.Add(actionRequireToBuyBuildings);

            // Both earlier steps get the claim step's pre-activation check as their dependency
            // predicate, tying them to whether the quest reward is already claimed.
            actionOpenQuests.SetDependencyWithAction(actionRequireToBuyBuildings.PreActivateIsCompletedCheck);
            ActionsToDoList[0].SetDependencyWithAction(actionRequireToBuyBuildings.PreActivateIsCompletedCheck);

            // Called last so the list already holds every queued step.
            ActionCompletedCallback();
        }
    }
}
