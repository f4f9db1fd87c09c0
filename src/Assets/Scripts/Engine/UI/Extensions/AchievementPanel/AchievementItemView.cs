/*
 * Pooled list item that shows one IUserAchievement. UpdateItem binds the achievement and wires the
 * claim button. UpdateState redraws the texts, the progress and the claim state from that
 * achievement, and it can be called again whenever progress changes. A click dispatches
 * OnClimeRewardSignal with the item itself, but only while the award can be claimed. OnPush clears
 * the listeners and the achievement when the item returns to the pool, so each owner must
 * subscribe again after taking the item out.
 */
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.GameLogic.Achievements;
using AllaVex.GameLogic.Achievements.impl;
using AllaVex.GameLogic.Quests;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Extensions.AchievementPanel
{
    /// <summary>
    /// One achievement in the achievements panel: title, description, progress of its condition and the claim button,
    /// active while the achievement is earned and its award not taken. A tap on it tells <see cref="OnClimeRewardSignal"/>.
    /// </summary>
    public class AchievementItemView : GameObjectPullable
    {
#pragma warning disable 649
        /// <summary>
        /// _progressText, _progressBar, _earnedState and _inProgressState are null-checked and may
        /// be left empty; _titleText, _descriptionText and _claimButton are used without a check.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI _titleText;
        [SerializeField]
        private TextMeshProUGUI _descriptionText;
        [SerializeField]
        private TextMeshProUGUI _progressText;
        [SerializeField]
        private Image _progressBar;
        [SerializeField]
        private Button _claimButton;
        [SerializeField]
        private GameObject _earnedState;
        [SerializeField]
        private GameObject _inProgressState;
#pragma warning restore 649

        /// <summary>The claim button's transform (the awards fly from it).</summary>
        public Transform climeButton;

        /// <summary>
        /// One signal instance lives as long as the item; OnPush removes its listeners instead of
        /// replacing it.
        /// </summary>
        public readonly Signal<AchievementItemView> OnClimeRewardSignal = new Signal<AchievementItemView>();

        public IUserAchievement CurrentAchivement { get; private set; }

        public void UpdateItem(IUserAchievement achievement)
        {
            CurrentAchivement = achievement;

            // The fallback applies only while climeButton is unset. A transform set in the
            // inspector, or taken on an earlier update, is kept.
            if (climeButton == null && _claimButton != null)
            {
                climeButton = _claimButton.transform;
            }

            // Removing the handler before adding it leaves exactly one handler when a pooled item
            // is updated again, so a tap never dispatches twice.
            _claimButton.onClick.RemoveListener(OnClaimButtonClick);
            _claimButton.onClick.AddListener(OnClaimButtonClick);

            UpdateState();
        }

        public void UpdateState()
        {
            if (CurrentAchivement == null)
            {
                return;
            }

            Achievement balance = CurrentAchivement.GetBalanceAchievementObject();
            // AwardTaken counts as taken only when it equals 1; any other value leaves an earned
            // achievement claimable.
            bool canClaim = CurrentAchivement.IsEarned && CurrentAchivement.AwardTaken != 1;

            if (balance != null)
            {
                _titleText.text = balance.Title;
                _descriptionText.text = balance.Description;

                // These defaults apply when the balance has no conditions: the text shows "0/1",
                // the bar stays empty, and a count of 1 keeps the division below from being by
                // zero.
                int current = 0;
                int count = 1;
                if (balance.AchiveConditions != null && balance.AchiveConditions.Count > 0)
                {
                    ICondition condition = balance.AchiveConditions[0];
                    Requirement requirement = condition.GetConditionRequirement();
                    // Only the first condition drives the progress. For example, Count 5 with
                    // CurrentCount 7, not earned, gives "5/5" and a full bar; an earned
                    // achievement with Count 0 gives "1/1".
                    count = Mathf.Max(1, requirement.Count);
                    current = CurrentAchivement.IsEarned ? count : Mathf.Clamp(requirement.CurrentCount, 0, count);
                    // The condition's description overwrites the balance description set a few
                    // lines above.
                    _descriptionText.text = condition.Description;
                }

                if (_progressText != null)
                {
                    _progressText.text = string.Format("{0}/{1}", current, count);
                }

                if (_progressBar != null)
                {
                    _progressBar.fillAmount = (float)current / count;
                }
            }

            // Both state objects follow canClaim alone, so an earned achievement whose award is
            // taken shows _inProgressState.
            _claimButton.gameObject.SetActive(canClaim);
            _claimButton.interactable = canClaim;
            if (_earnedState != null)
            {
                _earnedState.SetActive(canClaim);
            }

            if (_inProgressState != null)
            {
                _inProgressState.SetActive(!canClaim);
            }
        }

        private void OnClaimButtonClick()
        {
            // The state is checked again at click time, because the achievement may have changed
            // since the last UpdateState.
            if (CurrentAchivement == null || !CurrentAchivement.IsEarned || CurrentAchivement.AwardTaken == 1)
            {
                return;
            }

            OnClimeRewardSignal.Dispatch(this);
        }

        public override void OnPush()
        {
            OnClimeRewardSignal.RemoveAllListeners();
            CurrentAchivement = null;
            base.OnPush();
        }
    }
}
