/*
 * Lists one business sector's quests as horizontally scrolling QuestInfoView cards. Initialize
 * reads the sector from a map object and calls Refresh, which keeps that sector's quests except
 * completed ones, sorts them and adds one card per quest; any other parameter just clears the
 * panel. _quests keeps the sorted order that ScrollTo uses to find a card's index, and
 * RemoveQuestItem keeps it in step when a card is freed. Cards reach the injected services through
 * this panel's public properties.
 */
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Popups;
using AllaVex.Engine.UI.Extensions.QuestPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Quests;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Extensions.QuestsBuildingPanel
{
	public class QuestsBuildingPanelView : UIPanelView
	{
		private CacheMonobehavior _cacheMonobehavior;

#pragma warning disable 649

		[SerializeField]
		private ItemContainer _questContainer;
		[SerializeField]
		private QuestInfoView _questInfoViewTemplate;
		[SerializeField]
		private LayoutElement _questInfoViewTemplateLayoutElement;
		[SerializeField]
		private HorizontalLayoutGroup _layoutGroup;

		[SerializeField]
		private GameObject _questScrollViewLayout;
		[SerializeField]
		private ScrollRect _questScrollRect;
		[SerializeField]
		private QuestRequirementsTooltip _questRequirementsTooltip;

		[SerializeField]
		private Image _townCharacterImage;
		[SerializeField]
		private Image _farmCharacterImage;
		[SerializeField]
		private Image _industryCharacterImage;

#pragma warning restore 649

		private float _focusedPosition;

		private List<IQuest> _quests;
		private BusinessSectorsTypes _sectorType = BusinessSectorsTypes.Town;

		[Inject]
		public IPopupManager jPopupManager { get; set; }

		[Inject]
		public IUserQuestData jUserQuestData { get; set; }

		[Inject]
		public IAwardDescriptionsData jAwardDescriptionsData { get; set; }

		[Inject]
		public IProductTextureContainer jProductTextureContainer { get; set; }

		[Inject]
		public IBuildingsIconsManager jBuildingsIconsManager { get; set; }

		[Inject]
		public SignalOnQuestRequirmentItemClick jSignalOnQuestRequirmentItemClick { get; set; }

		public CacheMonobehavior CacheMonobehaviorContainer
		{
			get
			{
				// The cache wraps the quest container, not the panel itself.
				return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(_questContainer));
			}
		}

		public BusinessSectorsTypes SectorType
		{
			get
			{
				return _sectorType;
			}
		}

		public QuestRequirementsTooltip QuestRequirementsTooltip {
			get {
				return _questRequirementsTooltip;
			}
		}

		/// <summary>
		/// Safe to call repeatedly; both Initialize and ScrollTo call it, so either may run first.
		/// </summary>
		public void InitContainerIfNeed()
		{
			if(!_questContainer.IsInstantiateed)
			{
				_questContainer.InstaniteContainer(_questInfoViewTemplate, 0);
				_questInfoViewTemplate.gameObject.SetActive(false);
			}
		}

		public override void Initialize(object parameters)
		{
			base.Initialize(parameters);

			InitContainerIfNeed();

			var mapItem = parameters as IMapObject;
			if(mapItem != null)
			{
				// The sector id value is cast straight to the enum.
				Refresh((BusinessSectorsTypes)mapItem.SectorId.Value);
			}
			else
			{
				Clear();
			}
		}

		private void Clear()
		{
			_questContainer.ClearCurrentItems();
			// The scroll view stays hidden unless Refresh finds at least one quest to show.
			_questScrollViewLayout.SetActive(false);
		}

		private void Refresh(BusinessSectorsTypes sectorType)
		{
			Clear();
			// Must be set before the filter below, because IsQuestShown compares against
			// _sectorType.
			_sectorType = sectorType;
			SetupCharacterImage(sectorType);

			_quests = jUserQuestData.UserQuestsData.Where(IsQuestShown).ToList();
			_quests.Sort(QuestComparer);

			if(_quests.Count > 0)
			{
				_questScrollViewLayout.SetActive(true);

				foreach(var quest in _quests)
				{
					var questInfoView = _questContainer.AddItem() as QuestInfoView;
					if(questInfoView != null)
					{
						questInfoView.SetInfo(quest, this);
					}
				}
				// Starts the list at its left end.
				_questScrollRect.horizontalNormalizedPosition = 0;
			}
		}

		public QuestInfoView GetQuestItem(Id<IQuest> questID)
		{
			// Linear search over the current cards; returns null when no card has the id.
			foreach(var item in _questContainer.CurrentItems)
			{
				var quest = (QuestInfoView)item;

				if(quest.QuestID == questID)
				{
					return quest;
				}
			}
			return null;
		}

		public void RemoveQuestItem(QuestInfoView item)
		{
			// Dropping the quest from _quests keeps ScrollTo's indices matching the remaining
			// cards.
			_quests.Remove(item.Quest);
			item.FreeObject();
		}

		public void SetScrollAvailablity(bool allowScroll)
		{
			_questScrollRect.horizontal = allowScroll;
		}

		public void ScrollTo(QuestInfoView item)
		{
			InitContainerIfNeed();

			var itemWidth = _questInfoViewTemplateLayoutElement.preferredWidth;
			var itemSpacing = _layoutGroup.spacing;
			var elementWidth = itemWidth + itemSpacing;

			// Example: width 300, spacing 20, 5 cards and viewport 700 give content 1580 and
			// scrollable range 880, so the card at index 2 maps to 640 / 880 ≈ 0.73.
			var totalSpacing = itemSpacing * (_questContainer.CurrentItems.Count - 1);
			var totalItemsWidth = itemWidth * _questContainer.CurrentItems.Count;
			var viewportWidth = _questScrollRect.viewport.rect.width;

			var contentWidth = totalItemsWidth + totalSpacing;
			var interestedItemIndex = _quests.IndexOf(item.Quest);

			// A quest not in _quests gives index -1, a negative value that Clamp01 turns into 0.
			_focusedPosition = Mathf.Clamp01(interestedItemIndex * elementWidth / (contentWidth - viewportWidth));
			_questScrollRect.horizontalNormalizedPosition = _focusedPosition;
		}

		private void SetupCharacterImage(BusinessSectorsTypes sectorType)
		{
			// All three are disabled first so only one shows; an unknown sector falls back to the
			// town image.
			_townCharacterImage.enabled = false;
			_farmCharacterImage.enabled = false;
			_industryCharacterImage.enabled = false;
			switch(sectorType)
			{
			case BusinessSectorsTypes.Town:
				_townCharacterImage.enabled = true;
				break;
			case BusinessSectorsTypes.Farm:
				_farmCharacterImage.enabled = true;
				break;
			case BusinessSectorsTypes.HeavyIndustry:
				_industryCharacterImage.enabled = true;
				break;
			default:
				_townCharacterImage.enabled = true;
				break;
			}
		}

		private bool IsQuestShown(IQuest quest)
		{
			return quest.BusinessSector == _sectorType && quest.QuestState != UserQuestStates.Completed;
		}

		private int QuestComparer(IQuest a, IQuest b)
		{
			// Higher state values come first. Within one state, Unavailable quests sort by
			// ascending unlock level and all others by ascending id, so ids 7 and 3 give 4 and put
			// 3 first.
			int state = (int)b.QuestState - (int)a.QuestState;
			if(state == 0)
			{
				switch(a.QuestState)
				{
				case UserQuestStates.Unavailable:
					return GetQuestUnlockLevel(a) - GetQuestUnlockLevel(b);
				}
				return a.QuestId.Value - b.QuestId.Value;
			}

			return state;
		}

		private int GetQuestUnlockLevel(IQuest quest)
		{
			for(int i = 0; i < quest.UnlockConditions.Count; i++)
			{
				var condition = quest.UnlockConditions[i];
				if(condition.ConditionType == ConditionTypes.UserLevelAchived)
				{
					var unlockCondition = (IUserLevelAchivedCondition)condition;
					return unlockCondition.UserLevelToAchive;
				}
			}
			// Quests without a user-level condition get -1, so among Unavailable quests they sort
			// before those with a level.
			return -1;
		}
	}
}
