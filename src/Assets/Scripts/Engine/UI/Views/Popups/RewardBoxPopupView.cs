/*
 * Rebuilds the reward list from the popup settings on every Initialize and sends the claim button
 * into the base popup's OK path. The settings must be a RewardBoxPopupSettings, or the cast
 * throws. The item container is created once and reused, so each showing lists only that quest's
 * rewards, and the claim listener is re-armed on each Initialize.
 */
using Assets.LanraRa.UI.Core.Components;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.Engine.UI.Extensions.QuestPanel;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Quests;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI.Views.Popups
{
    /// <summary>
    /// The box of rewards of a finished quest: one <see cref="QuestAwardItem"/> a reward (icon and count)
    /// and the claim button, which closes the popup with <see cref="PopupResult.Ok"/>.
    /// </summary>
    public class RewardBoxPopupView : BasePopupView
    {
#pragma warning disable 649
        [SerializeField]
        private ItemContainer _rewardsContainer;
        [SerializeField]
        private QuestAwardItem _rewardItemPrefab;
        [SerializeField]
        private Button _claimButton;
#pragma warning restore 649

        [Inject]
        public IAwardDescriptionsData jAwardDescriptionsData { get; set; }

        [Inject]
        public IProductTextureContainer jProductTextureContainer { get; set; }

        public Button ClaimButton
        {
            get { return _claimButton; }
        }

        public override void Initialize(IPopupSettings settings)
        {
            base.Initialize(settings);

            var rewardSettings = (RewardBoxPopupSettings)settings;

            // The container is built from the prefab only on the first Initialize. The prefab
            // itself is then hidden so that the template does not show as an extra reward.
            if (!_rewardsContainer.IsInstantiateed)
            {
                _rewardsContainer.InstaniteContainer(_rewardItemPrefab, 0);
                _rewardItemPrefab.gameObject.SetActive(false);
            }

            // Clearing first keeps a reused popup from piling up rewards. For example, shown once
            // with 3 rewards and then with 2, it lists 2 items, not 5.
            _rewardsContainer.ClearCurrentItems();
            foreach (IAwardAction reward in rewardSettings.Rewards)
            {
                // The cast uses as, so an item of another type is skipped unfilled rather than
                // throwing.
                var item = _rewardsContainer.AddItem() as QuestAwardItem;
                if (item != null)
                {
                    item.UpdateItem(reward, jAwardDescriptionsData, jProductTextureContainer);
                }
            }

            // Removing before adding leaves exactly one listener when the same popup is
            // initialized again; otherwise one tap would claim twice.
            _claimButton.onClick.RemoveListener(OnClaimButtonClick);
            _claimButton.onClick.AddListener(OnClaimButtonClick);
        }

        private void OnClaimButtonClick()
        {
            // Unsubscribing first makes the claim count once: further taps before the popup hides
            // do nothing until the next Initialize re-arms the button.
            _claimButton.onClick.RemoveListener(OnClaimButtonClick);
            OnOkButtonClick();
        }
    }
}
