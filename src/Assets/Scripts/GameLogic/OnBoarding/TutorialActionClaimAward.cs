/*
 * A tutorial step that finishes when the reward for one of the listed achievements is claimed. The
 * pre-check counts it done if the parent check passes, or if a listed achievement is already
 * completed with its award taken. Otherwise Activate subscribes OnClaimed to the reward-claimed
 * signal. OnClaimed hides the achievement panel if one is set and completes the step, and
 * DoCompleteAction unsubscribes.
 */
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.Engine.UI.Extensions.AchievementPanel;
using AllaVex.GameLogic.Achievements;
using AllaVex.GameLogic.Achievements.impl;
using strange.extensions.injector.api;
using UnityEngine;

public class TutorialActionClaimAward : TutorialAction
{
    public List<Id<Achievement>> AchievementsToClaim = new List<Id<Achievement>>();

    [Inject]
    public SignalOnRewardClaimed jSignalOnRewardClaimed { get; set; }
    
    /// <summary>
    /// Not injected, so it stays null unless assigned. OnClaimed checks for null before hiding it.
    /// </summary>
    public AchievementPanelView AchievementPanelView { get; set; }


    [Inject]
    public IUserAchievementsData jUserAchievementsData { get; set; }
    
    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null && ParentFunc())
        {
            return true;
        }
        foreach (Id<Achievement> achievementId in AchievementsToClaim)
        {
            foreach (var achievement in jUserAchievementsData.CompletedAchievements)
            {
                // AwardTaken must equal exactly 1. Any other value leaves the achievement counted
                // as unclaimed for this check.
                if (achievement.BalanceID == achievementId && achievement.AwardTaken == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public override void Activate(GameObject fullGUIBlocker)
    {
        base.Activate(fullGUIBlocker);
        jSignalOnRewardClaimed.RemoveListener(OnClaimed);
        jSignalOnRewardClaimed.AddListener(OnClaimed);
    }

    public override void DoCompleteAction(bool isCancel = false)
    {
        jSignalOnRewardClaimed.RemoveListener(OnClaimed);
        base.DoCompleteAction(isCancel);
    }

    private void OnClaimed(Achievement achievement, Transform t = null)
    {
        // The match uses AchievementID here, while the pre-check compares BalanceID against the
        // same list.
        if (AchievementsToClaim.Contains(achievement.AchievementID))
        {
            if (AchievementPanelView != null)
            {
                AchievementPanelView.Hide();
            }
            DoCompleteAction();
        }
    }
}
