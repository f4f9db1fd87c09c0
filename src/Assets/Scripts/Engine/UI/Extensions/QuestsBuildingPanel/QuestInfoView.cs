/*
 * Shows one quest as a card: SetInfo fills the title, builds one row per achieve condition in an
 * item container, and picks either a collect button or a locked layout from the quest state. The
 * panel passed to SetInfo supplies the shared services. It is kept so that claiming a reward can
 * open a popup and later ask the panel to remove this card. The card is pooled: OnPop builds its
 * condition container once and restores alpha, OnPush hides it, and FreeObject returns it to its
 * pool or destroys it when there is none.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using Assets.LanraRa.Utilities;
using UnityEngine.UI;
using AllaVex.GameLogic.Quests;
using AllaVex.Engine.UI.Extensions.QuestPanel;
using TMPro;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.UI.Core.Components;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using Assets.LanraRa.Utilities.Pulls;
using System;

namespace AllaVex.Engine.UI.Extensions.QuestsBuildingPanel
{
	public class QuestInfoView : View, IPullableObject, ICloneable
	{
		private CacheMonobehavior _cacheMonobehavior;

#pragma warning disable 649

		[SerializeField]
		private TextMeshProUGUI _headerTitle;
		[SerializeField]
		private Image _headerBackground;
		[SerializeField]
		private Sprite _headerAvailable;
		[SerializeField]
		private Sprite _headerUnavailable;

		[SerializeField]
		private QuestConditionIcon _questConditionIcon;
		[SerializeField]
		private ItemContainer _conditionContainer;
		[SerializeField]
		private QuestConditionInfoView _conditionInfoViewTemplate;
		[SerializeField]
		private ScrollRect _conditionScrollRect;

		[SerializeField]
		private GameObject _unlockLevelLayout;
		[SerializeField]
		private TextMeshProUGUI _unlockLevel;

		[SerializeField]
		private Button _collectButton;

#pragma warning restore 649

		public CacheMonobehavior CacheMonobehavior
		{
			get
			{
				// Created on first access and reused afterwards.
				return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this));
			}
		}

		[Inject]
		public ITimerManager jTimerManager { get; set; }

		private IQuest _quest;
		private QuestsBuildingPanelView _panel;

        [SerializeField]
        private Animation _bounceAnimation;

		public Id<IQuest> QuestID
		{
			get
			{
				// Throws a NullReferenceException if SetInfo has not been called yet, since _quest
				// is still null.
				return _quest.QuestId;
			}
		}

		public IQuest Quest
		{
			get
			{
				return _quest;
			}
		}

		public Button CollectButton
		{
			get
			{
				return _collectButton;
			}
		}

        public void PlayFadeOut()
        {
            _bounceAnimation.Play("FadeOut");
        }

        /// <summary>
        /// Play bounce animation;
        /// </summary>
        /// <param name="concreteConditionIndex">item index, if value below 0 plays bounce animation for all items.</param>
        public void PlayBounce(int concreteConditionIndex = -1)
        {
            // With one index the row bounces for 0.5; for all rows each next row gets one more, so
            // three rows get 0.5, 1.5 and 2.5.
            float currentDuration = 0.5f;
            if (concreteConditionIndex > -1)
            {
                ((QuestConditionInfoView)_conditionContainer.CurrentItems[concreteConditionIndex]).PlayBounce(currentDuration);
            }
            else
            {
                for (int i = 0; i < _conditionContainer.CurrentItems.Count; i++)
                {
                    var item = (QuestConditionInfoView)_conditionContainer.CurrentItems[i];

                    item.PlayBounce(currentDuration);

                    currentDuration++;
                }
            }

            // The card itself bounces in both branches, after the row bounces are started.
            _bounceAnimation.Play("BounceDownUpOnce");
        }

        protected override void Awake()
		{
			// Registers with the context only when auto registration is on and it has not already
			// happened.
			if(autoRegisterWithContext && !registeredWithContext)
			{
				bubbleToContext(this, true, true);
			}
		}

		public void SetInfo(IQuest quest, QuestsBuildingPanelView panel)
		{
			_quest = quest;
			_panel = panel;
			_headerTitle.text = _quest.Title;

			// Old rows are cleared first so a reused card keeps no rows from a previous quest.
			_conditionContainer.ClearCurrentItems();
			for(int i = 0; i < _quest.AchiveConditionsStates.Count; i++)
			{
				var condition = _quest.AchiveConditionsStates[i];

                // Only the first condition drives the large condition icon.
                if (i == 0)
                {
                    _questConditionIcon.UpdateItem(condition, panel.jProductTextureContainer, panel.jBuildingsIconsManager, panel.jSignalOnQuestRequirmentItemClick, panel.QuestRequirementsTooltip);
                }

                var condtionView = _conditionContainer.AddItem() as QuestConditionInfoView;
				// Items that are not QuestConditionInfoView are skipped without a row being
				// filled.
				if(condtionView != null)
				{
					condtionView.SetInfo(condition.IsAchived, condition.Description);
				}
			}
			// Resets the condition list to its top, since 1 is the top in vertical normalized
			// position.
			_conditionScrollRect.verticalNormalizedPosition = 1;

			// Available and InProgress show a disabled collect button, Achived an enabled one,
			// Unavailable and Completed the locked layout; any other state leaves the previous
			// layout as it was.
			switch(_quest.QuestState)
			{
			case UserQuestStates.Avaliable:
			case UserQuestStates.InProgress:
				ShowCollectButton(false);
				break;
			case UserQuestStates.Achived:
				ShowCollectButton(true);
				break;
			case UserQuestStates.Unavailable:
			case UserQuestStates.Completed:
				ShowUnlockLevel();
				break;
			}
		}

		public void CollectReward()
		{
			// NanoGems awards are left out of the rewards shown in the popup.
			var rewards = _quest.AwardActions.FindAll(award => award.AwardType != AwardActionTypes.NanoGems);
			_panel.jPopupManager.Show(new RewardBoxPopupSettings(rewards), OnRewardClaimed);
		}

		void OnRewardClaimed(Assets.Scripts.Engine.UI.Views.Popups.PopupResult obj)
		{
			// Fades out, collects the award, then removes the card only after a one second delay,
			// so the fade can play before the card is freed.
			PlayFadeOut();

			_quest.CollectAward(null);

            jTimerManager.SetTimeout(1f, () =>
            {
                _panel.RemoveQuestItem(this);
            }, false);           
		}

		private void ShowCollectButton(bool interactable)
		{
			_questConditionIcon.SetGrayScale(false);
			_headerBackground.sprite = _headerAvailable;
			_collectButton.interactable = interactable;
			_unlockLevelLayout.SetActive(false);
			_collectButton.gameObject.SetActive(true);
		}

		private void ShowUnlockLevel()
		{
			_questConditionIcon.SetGrayScale(true);
			_headerBackground.sprite = _headerUnavailable;
			// Stays "LOCKED" when there is no user-level unlock condition; with several, the last
			// one wins. The shown level is one higher, so UserLevelToAchive 4 shows "UNLOCK LEVEL
			// 5".
			_unlockLevel.text = "LOCKED";
			for(int i = 0; i < _quest.UnlockConditions.Count; i++)
			{
				var condition = _quest.UnlockConditions[i];
				if(condition.ConditionType == ConditionTypes.UserLevelAchived)
				{
					var unlockCondition = (IUserLevelAchivedCondition)condition;
					_unlockLevel.text = "UNLOCK LEVEL " + (unlockCondition.UserLevelToAchive + 1);
				}
			}
			_unlockLevelLayout.SetActive(true);
			_collectButton.gameObject.SetActive(false);
		}

		#region IPullableObject
		public IObjectsPull pullSource { get; set; }

		public void OnPop()
		{
			// The container is built only on the first pop; the template is then hidden so it does
			// not show as a row.
			if(!_conditionContainer.IsInstantiateed)
			{
				_conditionContainer.InstaniteContainer(_conditionInfoViewTemplate, 0);
				_conditionInfoViewTemplate.gameObject.SetActive(false);
			}

			// Alpha goes back to 1 in case an earlier fade left the card transparent.
			CacheMonobehavior.GetCacheComponent<CanvasGroup>().alpha = 1;
			gameObject.SetActive(true);
		}

		public void OnPush()
		{
			gameObject.SetActive(false);
		}

		public void FreeObject()
		{
			// Without a pool the card is destroyed rather than kept.
			if(pullSource != null)
			{
				pullSource.PushInstance(this);
			}
			else
			{
				DestroyObject();
			}
		}

		public void DestroyObject()
		{
			Destroy(gameObject);
		}

		public object Clone()
		{
			return Instantiate(this);
		}
		#endregion
	}
}
