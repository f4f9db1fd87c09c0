/*
 * Guides the player to claim the reward for the sector's first quest. After the sector wait, the
 * quest button is shown and a press action points at it. A claim action is then queued that
 * watches one quest id and finds its target through FindGetAwardButton. When it completes, it
 * hides the quest panel, which was stored in a field at step start.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Extensions.QuestPanel;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using Assets.Scripts.GameLogic.TutorialSystem.impl.SpawnDropHandlers;
using AllaVex.Engine.UI.Extensions.QuestPanel;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl.Factories.Producing;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.FactorySkeletonPanel;
using AllaVex.GameLogic.Quests.Core.QuestTasks;
using AllaVex.GameLogic.Quests.QuestsCustomProgress;
using AllaVex.GameLogic.TutorialSystem.impl.SpawnDropHandlers;
using strange.framework.api;
using UnityEngine;
using UnityEngine.UI;
using AllaVex.GameLogic.Quests;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
    public class TutorialViewQuestAward : TutorialView
    {
        /// <summary>
        /// These are the quest ids the claim action must see completed. The farm step uses
        /// FarmFirstQuest and the industrial step uses IndustrialFirstQuest.
        /// </summary>
        public const int IndustrialFirstQuest = 132;
        public const int FarmFirstQuest = 131;

        [SerializeField]
        private Button _openQuestsButton;

        private QuestPanelView _questPanelView;

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.Industrial_QuestAward && stepType != StepType.Farm_QuestAward) return;
            base.OnTutorialStepStarted(stepType, onComplete);

            var isIndustrial = (stepType == StepType.Industrial_QuestAward);


            AddWaitForTargetSectorIfNeedActions(!isIndustrial ? FarmBusinesSectorID : HeavyBusinesSectorID,true);

            // Stored so the claim action's completion callback can hide this same panel later.
            _questPanelView = UIManager.GetPanel<QuestPanelView>();
            // The button is activated before the press action that targets it is queued.
            _openQuestsButton.gameObject.SetActive(true);

            AddPressButtonAction(_openQuestsButton, EArrowMode.BottomRight);

            // The list holds exactly one id, for example 131 for the farm step.
            List<Id<IQuest>> questsList = new List<Id<IQuest>> { new Id<IQuest>(!isIndustrial ? FarmFirstQuest : IndustrialFirstQuest)};

            // Created through the injection binder so its injected members are filled, then
            // appended to ActionsToDoList by hand.
            var action = ((IInstanceProvider)jInjectionBinder).GetInstance<TutorialActionClaimQuestAward>();
            // Init has no product plane. FindGetAwardButton is passed as a delegate, so the claim
            // button is looked up only when the action needs it.
            action.Init(() => ActionCompletedCallback(), 
                TutorialViewSharedControls.TutorialLookAtControllerOverlay, 
                null, true, this, VeilParams.GetVeilParamWithOffsets(.1f,.2f, .1f,.2f), FindGetAwardButton);
            action.QuestsListToNeedComplete = questsList;
            action.OnComplete = () =>
                                    {
                                        _questPanelView.Hide();
                                    };
            ActionsToDoList.Add(action);

        ActionCompletedCallback();
        }

        /// <summary>
        /// Requires the quest panel's container to hold at least one item, and that item must be a
        /// QuestIconItem.
        /// </summary>
        private GameObject FindGetAwardButton()
        {
            var items = UIManager.GetPanel<QuestPanelView>().IconsItemContainer.CurrentItems;
            // Index 0 throws on an empty container, and the explicit cast throws if the first item
            // is a different type.
            QuestIconItem firstQuest = (QuestIconItem) items[0];
            return firstQuest.ClimeButton.gameObject;
        }
    }
}
