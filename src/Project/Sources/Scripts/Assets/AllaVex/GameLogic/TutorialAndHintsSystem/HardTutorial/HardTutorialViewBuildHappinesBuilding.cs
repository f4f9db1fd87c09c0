/*
 * Runs the tutorial step that leads the player from the quest building to the city shop and then
 * to an entertainment building placed at the park position in the Town sector. When its step type
 * starts, it registers a chain of actions in this order: a two-second wait, a wait for the
 * level-up panel to close, showing the quest building panel, a replica that highlights the first
 * quest goal, a press on that goal, a press on the city shop button, and the build. Handlers on
 * each action's OnActivate and OnComplete events narrow the HUD and construction-confirm panel
 * down to the one control needed. The build's completion re-enables both panels.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.Engine.UI.Extensions.QuestsBuildingPanel;
using AllaVex.Engine.UI.Views;
using AllaVex.Engine.UI.Views.ConstractConfirmPanel;
using AllaVex.Engine.UI.Views.LevelUpPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class HardTutorialViewBuildHappinesBuilding : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            // Every step view is called for every step start, so returning before
            // base.OnTutorialStepStarted keeps this view out of other steps.
            if (stepType != StepType.BuildHappinesBuilding) return;

            base.OnTutorialStepStarted(stepType, onComplete);
                        
            // The panels are fetched once here and captured by the lambdas below, so every handler
            // works on these same instances.
            var hudView = UIManager.GetPanel<HudView>();
            var constractConfirm = UIManager.GetPanel<ConstractConfirmPanelView>();
            var questsPanelView = UIManager.GetPanel<QuestsBuildingPanelView>();
            var levelUpPanel = UIManager.GetPanel<LevelUpPanelView>();
            
            // Если игрок задержался в тьюториале, то мог успеть сделать уровен и откроется панелька lvl'a
            AddWaitForSecondsAction(2f);
            
            // The full-screen blocker is hidden both when this wait activates and when its
            // activation completes, so the blocker is not shown while the level-up panel is open.
            var waitForPanel = AddWaitForPanelCloseAction(levelUpPanel);
            waitForPanel.IsLookerCollidersActive = false;
            waitForPanel.OnActivate += () => jTutorialViewSharedControls.FullBlockerGUI.Hide();
            waitForPanel.OnActivateCompleted += () => jTutorialViewSharedControls.FullBlockerGUI.Hide();
            
            // FindQuestBuildingGameObject is passed as a method rather than as its result, so the
            // quest building lookup runs only when the action invokes it.
            var showQuestBuilding = AddShowBuildingPanelAction(typeof(QuestsBuildingPanelView), BusinessSectorsTypes.Town,
                FindQuestBuildingGameObject, Vector2.zero, Vector2.zero, PointerMode.Tap);
            showQuestBuilding.SetReplic("TUTORIAL_REPLIC_TAP_ON_MY_CHARACTER", ReplicCharacter.Girl,ReplicPosition.Left,
                CharacterExpression.Attention);
            
            var onlyReplic = AddOnlyReplicAction("TUTORIAL_REPLIC_EARN_XP_AND_NANO_GOLD", ReplicCharacter.Girl, ReplicPosition.LeftBubbleUp, CharacterExpression.Hide, false);
            // Scrolls the quest panel to the first-goal item and bounces it; this is the same item
            // that GetButton returns as the target of the press action registered next.
            onlyReplic.OnComplete += () =>
            {
                var item = questsPanelView.GetQuestItem(TutorialConst.QuestFirstGoalID);
                questsPanelView.ScrollTo(item);
                item.PlayBounce();
            };
            
            var pressButtonInQuestPanel = AddPressButtonAction(GetButton);
            pressButtonInQuestPanel.IsLookerCollidersActive = false;
            // The panel's controls stay off while the press is awaited, and they are turned back
            // on before the panel is hidden on completion.
            pressButtonInQuestPanel.OnActivate += () => questsPanelView.SetButtonsAndTogglesEnabled(false);
            pressButtonInQuestPanel.OnComplete += () =>
            {
                questsPanelView.SetButtonsAndTogglesEnabled(true);
                questsPanelView.Hide();
            };
            
            var showBuildingsShop = AddPressBuildingsShopAction(BusinessSectorsTypes.Town, BuildingsCategories.Entertaiment,
                hudView.ButtonCity, string.Empty, ReplicCharacter.Girl, ReplicPosition.Left,
                CharacterExpression.Idle);
            showBuildingsShop.SetCamera((TutorialConst.ParkPos + GetSectorOffset(BusinessSectorsTypes.Town)), speed: 2f);
            // The blanket disable runs first, so afterwards only the city button on the HUD and
            // the build button on the confirm panel are turned back on.
            showBuildingsShop.OnActivate += () =>
            {
                hudView.SetButtonsAndTogglesEnabled(false);
                hudView.AnimationButtonCity.enabled = true;
                hudView.GameObjectButtonCity.SetActive(true);
                hudView.GameObjectParticlesCity.SetActive(true);
                hudView.ButtonCity.enabled = true;
                
                constractConfirm.SetButtonsAndTogglesEnabled(false);
                constractConfirm.BuildButton.enabled = true;
            };
            showBuildingsShop.OnComplete += () =>
            {
                hudView.ButtonCity.enabled = false;
                hudView.AnimationButtonCity.enabled = false;
                hudView.GameObjectParticlesCity.SetActive(false);
            };
            
            var build = AddBuildBuildingActions(BusinessSectorsTypes.Town, 63, TutorialConst.ParkPos,
                TutorialConst.ParkDimentions);
            // Restores both panels that the shop action narrowed; this build is the last action
            // registered for the step.
            build.OnComplete += () =>
            {
                constractConfirm.SetButtonsAndTogglesEnabled(true);
                hudView.SetButtonsAndTogglesEnabled(true);
            };
            
            ActionCompletedCallback();
        }

        private GameObject FindQuestBuildingGameObject()
        {
            var mapObject = FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.Quests, 0);
            return mapObject.gameObject;
        }

        private GameObject GetButton()
        {
            // Looks the panel up again instead of using a captured instance, and returns the
            // first-goal item's object for the press action.
            var questsPanelView = UIManager.GetPanel<QuestsBuildingPanelView>();
            var item = questsPanelView.GetQuestItem(TutorialConst.QuestFirstGoalID);
            return item.gameObject;
        }
    }
}
