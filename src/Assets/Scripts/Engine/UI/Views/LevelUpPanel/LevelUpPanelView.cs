using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Components;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.Engine.UI.Extensions.QuestPanel;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Views.LevelUpPanel
{
    /// <summary>
    /// The panel shown when the player reaches a new level (the UI manager queues it behind the panels open then):
    /// the new level and the awards of that level of the balance (<see cref="UserLevel.awards"/>, one
    /// <see cref="QuestAwardItem"/> an award). Its close button takes the awards (the server has given them) and hides it.
    /// </summary>
    public class LevelUpPanelView : UIPanelView
    {
#pragma warning disable 649

        [SerializeField]
        private TextMeshProUGUI _levelText;

        [SerializeField]
        private GameObject _awardsLayout;
        [SerializeField]
        private ItemContainer _awardsContainer;
        [SerializeField]
        private QuestAwardItem _awardTemplate;

        [SerializeField]
        private Button _closeButton;

#pragma warning restore 649

        private readonly List<IAwardAction> _awards = new List<IAwardAction>();
        private bool _isCloseButtonListening;

        [Inject]
        public IUserLevelsData jUserLevelsData { get; set; }

        [Inject]
        public IAwardDescriptionsData jAwardDescriptionsData { get; set; }

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        /// <summary>The level shown (the level index of the game; the player reads it one higher).</summary>
        public int Level { get; private set; }

        /// <summary>The awards of the level shown.</summary>
        public List<IAwardAction> Awards
        {
            get { return _awards; }
        }

        public Button CloseButton
        {
            get { return _closeButton; }
        }

        protected override void Start()
        {
            base.Start();
            ListenCloseButton();
        }

        /// <summary>Fills the panel with the level reached (the <see cref="LevelUpStructure"/> of the level-up).</summary>
        public override void Initialize(object parameters)
        {
            base.Initialize(parameters);
            ListenCloseButton();

            if (parameters is LevelUpStructure)
            {
                SetLevel(((LevelUpStructure)parameters).lvlAfterLvlUp);
            }
        }

        /// <summary>Shows the level and its awards.</summary>
        public void SetLevel(int level)
        {
            Level = level;

            if (_levelText != null)
            {
                _levelText.text = (level + 1).ToString();
            }

            _awards.Clear();
            var userLevel = jUserLevelsData != null ? jUserLevelsData.GetLevel(level) : null;
            if (userLevel != null && userLevel.awards != null)
            {
                _awards.AddRange(userLevel.awards);
            }

            if (_awardsLayout != null)
            {
                _awardsLayout.SetActive(_awards.Count > 0);
            }

            if (_awardsContainer == null)
            {
                return;
            }

            if (!_awardsContainer.IsInstantiateed && _awardTemplate != null)
            {
                _awardsContainer.InstaniteContainer(_awardTemplate, 0);
                _awardTemplate.gameObject.SetActive(false);
            }

            _awardsContainer.ClearCurrentItems();
            foreach (var award in _awards)
            {
                var awardView = _awardsContainer.AddItem() as QuestAwardItem;
                if (awardView != null)
                {
                    awardView.UpdateItem(award, jAwardDescriptionsData, jProductTextureContainer);
                }
            }
        }

        public void OnCloseButtonClick()
        {
            foreach (var award in _awards)
            {
                award.Execute();
            }
            _awards.Clear();
            Hide();
        }

        private void ListenCloseButton()
        {
            if (_isCloseButtonListening || _closeButton == null)
            {
                return;
            }

            _isCloseButtonListening = true;
            _closeButton.onClick.AddListener(OnCloseButtonClick);
        }
    }
}
