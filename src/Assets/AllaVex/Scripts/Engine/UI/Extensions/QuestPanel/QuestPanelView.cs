/*
 * Shows one sector's open quests at a time and keeps the shown quest through reloads. The path is
 * Initialize, which picks a sector, then ActivateTab, which sets the sector and its toggles, then
 * Refresh, which rebuilds the filtered, sorted _quests list and fixes _questIndex, then
 * ShowCurrentQuest, which redraws from CurrentQuest. The tab listeners and the previous and next
 * buttons go through the same methods, so _sectorType, _quests and _questIndex must stay
 * consistent with each other. Controls are wired once, whether Start or Initialize runs first.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Quests;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Extensions.QuestPanel
{
    /// <summary>
    /// The panel of the player's quests, opened by the quests button of the HUD (<see cref="SignalShowQuestPanel"/>).
    /// A tab a business sector (town, farm, heavy industry; a tab is marked while quests of its sector wait for their
    /// award); the tab shows the open quests of its sector (those ready for their award first, then those in progress,
    /// then those available), one at a time with buttons to the previous and next one: title, description, the
    /// conditions to achieve (<see cref="QuestConditionDescription"/>), the awards (<see cref="QuestAwardItem"/>) and the
    /// claim button, which is active when the quest is achieved and asks for its award (<see cref="OnClaimAwardSignal"/>).
    /// </summary>
    public class QuestPanelView : UIPanelView
    {
#pragma warning disable 649

        [SerializeField]
        private Toggle _townTab;
        [SerializeField]
        private Toggle _farmTab;
        [SerializeField]
        private Toggle _industryTab;

        [SerializeField]
        private GameObject _townTabAttention;
        [SerializeField]
        private GameObject _farmTabAttention;
        [SerializeField]
        private GameObject _industryTabAttention;

        [SerializeField]
        private GameObject _questLayout;
        [SerializeField]
        private GameObject _noQuestsLayout;

        [SerializeField]
        private TextMeshProUGUI _questTitle;
        [SerializeField]
        private TextMeshProUGUI _questDescription;
        [SerializeField]
        private TextMeshProUGUI _questCounter;

        [SerializeField]
        private ItemContainer _conditionsContainer;
        [SerializeField]
        private QuestConditionDescription _conditionTemplate;

        [SerializeField]
        private ItemContainer _awardsContainer;
        [SerializeField]
        private QuestAwardItem _awardTemplate;

        [SerializeField]
        private Button _claimButton;
        [SerializeField]
        private Button _previousQuestButton;
        [SerializeField]
        private Button _nextQuestButton;
        [SerializeField]
        private Button _closeButton;

#pragma warning restore 649

        /// <summary>
        /// Dispatched only by OnClaimButtonClick; the view never collects the award itself.
        /// </summary>
        private readonly Signal<IQuest, Transform> _onClaimAwardSignal = new Signal<IQuest, Transform>();

        private readonly List<IQuest> _quests = new List<IQuest>();
        private BusinessSectorsTypes _sectorType = BusinessSectorsTypes.Town;
        private int _questIndex;
        /// <summary>
        /// Guards ListenControls, which both Start and Initialize call; without it each click
        /// handler would be added twice and run twice.
        /// </summary>
        private bool _isControlsListening;

        [Inject]
        public IUserQuestData jUserQuestData { get; set; }

        [Inject]
        public IAwardDescriptionsData jAwardDescriptionsData { get; set; }

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        /// <summary>The player asks for the award of the quest (the Transform is the claim button, where the award flies from).</summary>
        public Signal<IQuest, Transform> OnClaimAwardSignal
        {
            get { return _onClaimAwardSignal; }
        }

        /// <summary>The sector whose quests the panel shows.</summary>
        public BusinessSectorsTypes SectorType
        {
            get { return _sectorType; }
        }

        /// <summary>The quest shown, null when the sector has no open quest.</summary>
        public IQuest CurrentQuest
        {
            // The bounds check turns an empty list or an out-of-range index into null rather than
            // an exception.
            get { return _questIndex >= 0 && _questIndex < _quests.Count ? _quests[_questIndex] : null; }
        }

        public Button ClaimButton
        {
            get { return _claimButton; }
        }

        protected override void Start()
        {
            base.Start();
            ListenControls();
        }

        /// <summary>
        /// Fills the panel before it shows: the tab of the sector given (a <see cref="BusinessSectorsTypes"/>), else the
        /// first sector with a quest waiting for its award, else the tab shown last.
        /// </summary>
        public override void Initialize(object parameters)
        {
            base.Initialize(parameters);
            ListenControls();

            // The parameter is a boxed enum value; anything else, including the null that the
            // mediator passes, falls through to the search below.
            if (parameters is BusinessSectorsTypes)
            {
                ActivateTab((BusinessSectorsTypes)parameters);
                return;
            }

            // The sectors are checked in this fixed order, so if Town and Farm both have achieved
            // quests, Town opens.
            foreach (var sector in new[] { BusinessSectorsTypes.Town, BusinessSectorsTypes.Farm, BusinessSectorsTypes.HeavyIndustry })
            {
                if (jUserQuestData != null && jUserQuestData.GetAchievedQuestsCount(sector) > 0)
                {
                    ActivateTab(sector);
                    return;
                }
            }

            ActivateTab(_sectorType);
        }

        /// <summary>Shows the quests of the sector and turns its tab on.</summary>
        public void ActivateTab(BusinessSectorsTypes sectorType)
        {
            _sectorType = sectorType;
            // Refresh reads CurrentQuest from the old list before rebuilding, so index 0 makes it
            // look up the old sector's first quest. That quest can't be in the new sector's list,
            // so the new tab opens at its first quest. Re-activating the same sector keeps that
            // first quest at its new position.
            _questIndex = 0;

            var tab = GetTab(sectorType);
            if (tab != null)
            {
                // Changing the toggles without notification keeps the tab listeners from running,
                // so ActivateTab is not re-entered.
                tab.SetIsOnWithoutNotify(true);
            }
            SetTabOff(_townTab, tab);
            SetTabOff(_farmTab, tab);
            SetTabOff(_industryTab, tab);

            Refresh();
        }

        /// <summary>
        /// Reads the quests of the shown sector again (a quest was started, achieved, unlocked or its award taken),
        /// keeping the quest shown when it is still open.
        /// </summary>
        public void Refresh()
        {
            var shownQuest = CurrentQuest;

            _quests.Clear();
            if (jUserQuestData != null && jUserQuestData.UserQuestsData != null)
            {
                // IsQuestShown reads _sectorType, so the sector must be set before this runs.
                _quests.AddRange(jUserQuestData.UserQuestsData.Where(IsQuestShown));
                _quests.Sort(QuestComparer);
            }

            // The shown quest is found by IQuest equality. For example, if the shown quest is at
            // index 3 of 4 and leaves the list after its award, the index clamps to 2, which is
            // now the last quest. With an empty list the index becomes 0 and CurrentQuest is null.
            var index = shownQuest != null ? _quests.IndexOf(shownQuest) : -1;
            _questIndex = index >= 0 ? index : Mathf.Clamp(_questIndex, 0, Mathf.Max(0, _quests.Count - 1));

            // Tab marks are updated on each refresh because any sector's achieved count may have
            // changed, not only the shown one's.
            UpdateTabsAttention();
            ShowCurrentQuest();
        }

        public void ShowNextQuest()
        {
            // Stops at the last quest instead of wrapping; ShowCurrentQuest also disables the
            // button there.
            if (_questIndex < _quests.Count - 1)
            {
                _questIndex++;
                ShowCurrentQuest();
            }
        }

        public void ShowPreviousQuest()
        {
            if (_questIndex > 0)
            {
                _questIndex--;
                ShowCurrentQuest();
            }
        }

        public void OnClaimButtonClick()
        {
            var quest = CurrentQuest;
            // The state is checked again here, since the button's interactable flag is only
            // updated when the quest is redrawn.
            if (quest == null || quest.QuestState != UserQuestStates.Achived)
            {
                return;
            }

            // The panel's own transform is used as the award's source when no claim button is
            // assigned.
            _onClaimAwardSignal.Dispatch(quest, _claimButton != null ? _claimButton.transform : CacheMonobehavior.CachedTransform);
        }

        public void OnCloseButtonClick()
        {
            Hide();
        }

        private void ShowCurrentQuest()
        {
            var quest = CurrentQuest;

            if (_questLayout != null)
            {
                _questLayout.SetActive(quest != null);
            }
            if (_noQuestsLayout != null)
            {
                _noQuestsLayout.SetActive(quest == null);
            }
            if (_previousQuestButton != null)
            {
                _previousQuestButton.interactable = _questIndex > 0;
            }
            if (_nextQuestButton != null)
            {
                _nextQuestButton.interactable = _questIndex < _quests.Count - 1;
            }
            if (_questCounter != null)
            {
                _questCounter.text = quest != null ? string.Format("{0}/{1}", _questIndex + 1, _quests.Count) : string.Empty;
            }

            // The containers are cleared before the null check, so a sector with no quest keeps no
            // items from the quest shown before. Title and description are not cleared, only
            // hidden with the quest layout.
            if (_conditionsContainer != null)
            {
                // Creates each container's pool from its template on first use, before the first
                // ClearCurrentItems or AddItem.
                InitContainerIfNeed(_conditionsContainer, _conditionTemplate);
                _conditionsContainer.ClearCurrentItems();
            }
            if (_awardsContainer != null)
            {
                InitContainerIfNeed(_awardsContainer, _awardTemplate);
                _awardsContainer.ClearCurrentItems();
            }

            if (quest == null)
            {
                if (_claimButton != null)
                {
                    _claimButton.interactable = false;
                }
                return;
            }

            if (_questTitle != null)
            {
                _questTitle.text = quest.Title;
            }
            if (_questDescription != null)
            {
                _questDescription.text = quest.Description;
            }

            if (_conditionsContainer != null && quest.AchiveConditionsStates != null)
            {
                foreach (var condition in quest.AchiveConditionsStates)
                {
                    // An item that is not a QuestConditionDescription is still added but left
                    // empty.
                    var conditionView = _conditionsContainer.AddItem() as QuestConditionDescription;
                    if (conditionView != null && conditionView.Description != null)
                    {
                        conditionView.Description.text = condition.Description;
                    }
                }
            }

            if (_awardsContainer != null && quest.AwardActions != null)
            {
                foreach (var award in quest.AwardActions)
                {
                    var awardView = _awardsContainer.AddItem() as QuestAwardItem;
                    if (awardView != null)
                    {
                        awardView.UpdateItem(award, jAwardDescriptionsData, jProductTextureContainer);
                    }
                }
            }

            if (_claimButton != null)
            {
                // Only an achieved quest can be claimed; available and in-progress quests show the
                // button disabled.
                _claimButton.interactable = quest.QuestState == UserQuestStates.Achived;
            }
        }

        private void UpdateTabsAttention()
        {
            SetAttention(_townTabAttention, BusinessSectorsTypes.Town);
            SetAttention(_farmTabAttention, BusinessSectorsTypes.Farm);
            SetAttention(_industryTabAttention, BusinessSectorsTypes.HeavyIndustry);
        }

        private void SetAttention(GameObject attention, BusinessSectorsTypes sectorType)
        {
            if (attention != null)
            {
                // A mark stays on while its sector has at least one achieved quest, even when that
                // tab is not shown.
                attention.SetActive(jUserQuestData != null && jUserQuestData.GetAchievedQuestsCount(sectorType) > 0);
            }
        }

        private Toggle GetTab(BusinessSectorsTypes sectorType)
        {
            switch (sectorType)
            {
                case BusinessSectorsTypes.Farm:
                    return _farmTab;
                case BusinessSectorsTypes.HeavyIndustry:
                    return _industryTab;
                // Any sector other than Farm and HeavyIndustry maps to the town tab, so
                // ActivateTab always has a toggle to turn on when _townTab is assigned.
                default:
                    return _townTab;
            }
        }

        private static void SetTabOff(Toggle tab, Toggle activeTab)
        {
            if (tab != null && tab != activeTab)
            {
                tab.SetIsOnWithoutNotify(false);
            }
        }

        private void ListenControls()
        {
            if (_isControlsListening)
            {
                return;
            }
            _isControlsListening = true;

            AddTabListener(_townTab, BusinessSectorsTypes.Town);
            AddTabListener(_farmTab, BusinessSectorsTypes.Farm);
            AddTabListener(_industryTab, BusinessSectorsTypes.HeavyIndustry);

            if (_claimButton != null)
            {
                _claimButton.onClick.AddListener(OnClaimButtonClick);
            }
            if (_previousQuestButton != null)
            {
                _previousQuestButton.onClick.AddListener(ShowPreviousQuest);
            }
            if (_nextQuestButton != null)
            {
                _nextQuestButton.onClick.AddListener(ShowNextQuest);
            }
            if (_closeButton != null)
            {
                _closeButton.onClick.AddListener(OnCloseButtonClick);
            }
        }

        private void AddTabListener(Toggle tab, BusinessSectorsTypes sectorType)
        {
            if (tab == null)
            {
                return;
            }

            // The lambda captures its own sectorType. Turning a tab off, or selecting the tab
            // already shown, does nothing, so only a real change of sector rebuilds the list.
            tab.onValueChanged.AddListener(isOn =>
            {
                if (isOn && _sectorType != sectorType)
                {
                    ActivateTab(sectorType);
                }
            });
        }

        private static void InitContainerIfNeed(ItemContainer container, Component template)
        {
            if (container.IsInstantiateed || template == null)
            {
                return;
            }

            // The template must also be an IPullableObject, or this cast throws.
            container.InstaniteContainer((Assets.LanraRa.Utilities.Pulls.IPullableObject)template, 0);
            // The template is hidden so that it does not show next to the pooled items made from
            // it.
            template.gameObject.SetActive(false);
        }

        private bool IsQuestShown(IQuest quest)
        {
            // Quests in any other state, such as those whose award was taken, drop out of the
            // list.
            return quest.BusinessSector == _sectorType
                   && (quest.QuestState == UserQuestStates.Avaliable
                       || quest.QuestState == UserQuestStates.InProgress
                       || quest.QuestState == UserQuestStates.Achived);
        }

        private static int QuestComparer(IQuest a, IQuest b)
        {
            // Sorts by QuestState in descending numeric order, then by ascending QuestId value.
            // For example, states 3 and 1 give 1 - 3 = -2, so the quest with state 3 comes first.
            // On equal states, ids 5 and 9 give -4, so id 5 comes first.
            int state = (int)b.QuestState - (int)a.QuestState;
            return state != 0 ? state : a.QuestId.Value - b.QuestId.Value;
        }
    }
}
