/*
 * Builds a hint that sends the player to the quests panel when a new quest is available. While the
 * base step is active, hint-button clicks show or hide an overlay pointing at the quests button; a
 * show-panel step for the quest panel follows, and the base step depends on its completion check.
 */
using System;
using Assets.LanraRa.Utilities;
using AllaVex.Engine.UI.Extensions.QuestPanel;
using strange.extensions.mediation.impl;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using ActionShowPanel = AllaVex.GameLogic.TutorialAndHintsSystem.Common.TutorialActionShowPanel;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class HintTutorialViewNewQuestAvailable : HintTutorialView
    {
        #region Inject

        [Inject]
        public SignalOnHintButtonClick jSignalOnHintButtonClick { get; set; }

        #endregion

        public GameObject QuestsButton;

        public override HintType HintType => HintType.NewQuestAvailable;

        /// <summary>
        /// True shows the overlay aimed at QuestsButton; false hides it.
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

            // The list must already hold an action at index 0 after the base call; the listener is
            // added when that step activates and removed when it completes, so clicks are handled
            // only during that step.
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
            // A fresh VeilParams with a tap pointer is used, with no zoom offsets.
            actionOpenQuests.Init(QuestsButton, true, new VeilParams() { PointerMode = PointerMode.Tap });
            actionOpenQuests.IsLookerCollidersActive = false;
            ActionsToDoList.Add(actionOpenQuests);

            ActionsToDoList[0].SetDependencyWithAction(actionOpenQuests.PreActivateIsCompletedCheck);
            ActionCompletedCallback();
        }
    }
}
