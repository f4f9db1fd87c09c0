/*
 * A tutorial step that finishes when a listed quest completes, as reported by the quest-complete
 * signal. The pre-check scans the user's quest data for a listed quest in the Completed state.
 * PostConstruct hooks the hint-launch signal so that any launched hint detaches this step's quest
 * handler. A hint shown while the step waits therefore leaves it without that listener until
 * Activate runs again.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.HintsSystem;
using Assets.Scripts.GameLogic.TutorialSystem.commands;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.Quests;
using Newtonsoft.Json.Linq;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionClaimQuestAward : TutorialAction
{
    public List<Id<IQuest>> QuestsListToNeedComplete = new List<Id<IQuest>>();
    
    [Inject]
    public SignalLaunchHint jSignalLaunchHint { get; set; }
    
    [Inject]
    public IUserQuestData UserQuestData { get; set; }
    
    [Inject]
    public SignalOnQuestComplete jSignalOnQuestComplete { get; set; }
    
    [PostConstruct]
    public void PostConstruct()
    {
        // Added once per instance at construction; both signal arguments are ignored.
        jSignalLaunchHint.AddListener((signal, objects) =>
        {
            jSignalOnQuestComplete.RemoveListener(OnQuestAwardClaimed);
        });
    }
    
    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null && ParentFunc())
        {
            return true;
        }

        foreach (var quest in UserQuestData.UserQuestsData)
        {
            // Only the Completed state counts; a listed quest in any other state does not satisfy
            // the pre-check.
            if (QuestsListToNeedComplete.Contains(quest.QuestId) && quest.QuestState == UserQuestStates.Completed)
            {
                return true;
            }
        }

        return false;
    }

    public override void Activate(GameObject fullGUIBlocker)
    {
        base.Activate(fullGUIBlocker);
        jSignalOnQuestComplete.RemoveListener(OnQuestAwardClaimed);
        jSignalOnQuestComplete.AddListener(OnQuestAwardClaimed);
    }

    private void OnQuestAwardClaimed(IQuest quest, Transform t)
    {
        if (QuestsListToNeedComplete.Contains(quest.QuestId))
        {   
            // Unsubscribes here because this class does not override DoCompleteAction to do it.
            jSignalOnQuestComplete.RemoveListener(OnQuestAwardClaimed);
            DoCompleteAction();
        }
    }
}
