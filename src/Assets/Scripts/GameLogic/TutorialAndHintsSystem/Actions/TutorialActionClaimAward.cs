/*
 * Completes a tutorial step once the player claims the award of one of the listed achievements.
 * Activate subscribes OnClaimed to the reward-claimed signal, and DoCompleteAction unsubscribes it
 * before the base class runs. PreActivateIsCompletedCheck instead looks in stored user data for an
 * award already taken.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.Achievements;
using AllaVex.GameLogic.Achievements.impl;
using AllaVex.Engine.UI.Extensions.AchievementPanel;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    #region Using

    using global::Assets.LanraRa.Utilities;
    using global::Assets.LanraRa.UI.Core.Signals;

    #endregion

    public class TutorialActionClaimAward : TutorialAction
    {
        /// <summary>
        /// Achievement ids, any one of which satisfies the step; if left empty, neither the data
        /// check nor the signal handler can ever match.
        /// </summary>
        public List<Id<Achievement>> AchievementsToClaim = new List<Id<Achievement>>();

        [Inject] public SignalOnRewardClaimed jSignalOnRewardClaimed { get; set; }
        public AchievementPanelView AchievementPanelView { get; set; }

        [Inject] public IUserAchievementsData jUserAchievementsData { get; set; }

        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc.Invoke())
                return true;

            foreach (var id in AchievementsToClaim)
            {
                foreach (var userAchievement in jUserAchievementsData.CompletedAchievements)
                {
                    // Only an entry that is in the list and has AwardTaken equal to 1 counts; a
                    // completed achievement whose award is still unclaimed does not.
                    if (userAchievement.BalanceID == id && userAchievement.AwardTaken == 1)
                        return true;
                }
            }

            return false;
        }


        public override void Activate()
        {
            base.Activate();
            // Removing first means a repeated Activate leaves at most one registration of
            // OnClaimed.
            jSignalOnRewardClaimed.RemoveListener(OnClaimed);
            jSignalOnRewardClaimed.AddListener(OnClaimed);
        }

        public override void DoCompleteAction(bool isCancel = false)
        {
            jSignalOnRewardClaimed.RemoveListener(OnClaimed);
            base.DoCompleteAction(isCancel);
        }

        private void OnClaimed(Achievement obj, Transform transform = null)
        {
            if (AchievementsToClaim.Contains(obj.AchievementID))
            {
                //уходим с задачи
                if (AchievementPanelView != null)
                    AchievementPanelView.Hide();

                DoCompleteAction();
            }
        }
    }
}
