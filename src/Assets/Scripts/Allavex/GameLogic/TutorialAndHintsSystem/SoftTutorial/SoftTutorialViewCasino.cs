/*
 * Builds the casino soft tutorial as a list of tutorial actions, but only when the launch message
 * names the casino type. The saved step from CurrentSoftTutorialStep decides which of the four
 * stages get queued, so a resumed run skips stages already saved. The stages are the quest intro,
 * the casino repair, the free spin with its reward claim, and the nano gems intro. Each stage
 * saves the next step number from a completion handler. The free-spin stage also dispatches the
 * tutorial-completed signal before the nano gems stage runs.
 */
using AllaVex.Engine.UI.Extensions.QuestsBuildingPanel;
using AllaVex.Engine.UI.Views.Casino;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using strange.extensions.mediation.api;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPanel;
using Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPopup;
using Assets.Scripts.Engine.UI.Views.Popups;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial
{
    public class SoftTutorialViewCasino : SoftTutorialView
    {
        #region Injects

        [Inject]
        public SignalOnNanoGemsDropped jSignalOnNanoGemsDropped { get; set; }

        #endregion
        /// <summary>
        /// Compared against the type in the launch message, and sent with the completion signal
        /// after the reward claim.
        /// </summary>
        protected override SoftTutorialType SoftTutorialType { get { return SoftTutorialType.Casino; } }

        #region Message

        protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
        {
            // Returning here keeps this view from queuing casino actions when another tutorial
            // type is launched.
            if (softTutorialType != SoftTutorialType)
                return;

            base.OnNeedToLaunchSoftTutorial(softTutorialType);

            // Queued before any stage, whatever the saved step, so it always comes ahead of the
            // first queued stage.
            AddWaitForAllPanelsClosedAction();
            // Example: a saved step of 2 queues only the free spin and the nano gems intro. A
            // saved step of 4 or more queues none of the four stages, leaving just the wait
            // action.
            int currentStep = CurrentSoftTutorialStep;
            if (currentStep <= 0)
                AddQuestIntro();
            if (currentStep <= 1)
                AddRepairCasino();
            if (currentStep <= 2)
                AddFreeSpin();
            if (currentStep <= 3)
                AddNanoGemsIntro();
            // Called once the list is built, after all the stages this run needs have been added.
            ActionCompletedCallback();
        }

        #endregion 

        #region PrivateMethods

        #region AddQuestIntro

        private void AddQuestIntro()
        {
			// Fetched once so both handlers below use the same panel instance.
			var questsPanelView = UIManager.GetPanel<QuestsBuildingPanelView> ();

            // The quests building is found in the Town sector through FindQuestBuildingGameObject,
            // and swiping is locked while it is shown.
            var showPanelAction = AddShowBuildingPanelAction(typeof(QuestsBuildingPanelView), BusinessSectorsTypes.Town, FindQuestBuildingGameObject);
            showPanelAction.IsNeedToLockSwipe = true;
            showPanelAction.IsLookerCollidersActive = true;

            var msgAction = AddOnlyReplicAction("SOFT_TUTORIAL_REPLIC_LETS_REPAIR_CASINO", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Hide);
            // When the line of dialogue activates, the list scrolls to the casino quest and that
            // quest item bounces.
            msgAction.OnActivate += () =>
                {
                    var questView = questsPanelView.GetQuestItem(TutorialConst.QuestCasinoID);
                    questsPanelView.ScrollTo(questView);
                    questView.PlayBounce();
                };
            msgAction.OnComplete += () =>
                {
                    // Step 1 makes a later launch skip AddQuestIntro, which is queued only at step
                    // 0 or below.
                    SaveStep(1);
					questsPanelView.Hide ();
                };
        }

        private GameObject FindQuestBuildingGameObject()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.Quests).gameObject;
        }

        #endregion

        #region AddRepairCasino

        private void AddRepairCasino()
        {
            // Repair actions are queued only while the casino building is locked. If it is already
            // unlocked, nothing is added and step 2 is not saved here; the reward claim later
            // saves step 3.
            if (jGameManager.GlobalCityMapView.CasinoBuildingView.MapBuildingModel.IsLocked)
            {
                var action = AddRepairBuildingActions(TutorialConst.CasinoCameraPos, BusinessSectorsTypes.Global,
                                                      FindCasinoGameObject,
                                                      jGameManager.GlobalCityMapView.CasinoBuildingView);
                // Highlights the casino with a 200-unit veil offset on every side.
                action.SetHighlight(null, true, VeilParams.GetVeilParamWithOffsets(200, 200, 200, 200), FindCasinoGameObject);
                action.OnComplete += () =>
                    {
                        SaveStep(2);
                    };
            }
        }
        
        #endregion

        #region AddFreeSpin

        private void AddFreeSpin()
        {
			var questsPanelView = UIManager.GetPanel<QuestsBuildingPanelView>();
            var casinoPanel = UIManager.GetPanel<CasinoPanelView>();

            // Opens the casino panel by its runtime type, found through the same casino lookup
            // used for the repair, with 200 by 200 offsets.
            var windowPanelAction = AddShowBuildingPanelAction(casinoPanel.GetType(), BusinessSectorsTypes.Global,
                                                               FindCasinoGameObject, new Vector2(200, 200),
                                                               new Vector2(200, 200));
            // The quests panel is hidden when this action starts, in case it is still open.
            windowPanelAction.OnActivate += () =>
            {
				questsPanelView.Hide();
            };

            windowPanelAction.SetCamera(TutorialConst.CasinoCameraPos);

            // A free-spin press is queued only when no reward is pending (type at or below None).
            // With a pending reward, the flow goes straight to waiting for the reward popup.
            if (jPlayerProfile.CasinoUnclaimedRewardType <= CasinoRewardType.None)
				AddPressButtonAction(casinoPanel.FreeSpinButton);

            AddWaitForPanelShowAction(typeof(Assets.Scripts.Engine.UI.Views.Popups.CasinoRewardPopupView));

            var rewardPanel = UIManager.GetPanel<CasinoRewardPopupView>();
            var pressClaimAction = AddPressButtonAction(rewardPanel.ClaimButton);
            // Claiming saves step 3, marks the casino tutorial as completed and closes the casino
            // panel, all before the nano gems waits that follow.
            pressClaimAction.OnComplete += () =>
                {
                    SaveStep(3);
                    jSignalSoftTutorialCompleted.Dispatch(SoftTutorialType);
                    UIManager.GetPanel<CasinoPanelView>().Hide();
                };

            // Waits for the nano gems popup to appear, then for it to close, before the gems intro
            // stage.
            AddWaitForPanelShowAction(typeof(NanoGemsPopupView));
            AddWaitForPanelCloseAction(UIManager.GetPanel<NanoGemsPopupView>());
        }

        #endregion

        #region GemsIntro

        private void AddNanoGemsIntro()
        {
            var hudPanelView = UIManager.GetPanel<HudView>();

            var openGemsPanelAction = AddWaitForPanelShowAction(typeof(NanoGemsPanelView));
            // Plain assignment replaces any activation handler already set on this action, instead
            // of adding to it.
            openGemsPanelAction.OnActivate = () =>
                                        {
                                            // The HUD gems object is activated first, so the
                                            // highlight set next targets an active object.
                                            hudPanelView.GameObjectNanoGems.SetActive(true);
                                            openGemsPanelAction.SetHighlight(hudPanelView.GameObjectNanoGems);
                                        };
            openGemsPanelAction.SetReplic("SOFT_TUTORIAL_REPLIC_I_KNEW_THAT_YOU_QUALIFIED", ReplicCharacter.Girl,
                                          ReplicPosition.Left, CharacterExpression.LookAt, false);
            var introReplic = AddOnlyReplicAction("SOFT_TUTORIAL_REPLIC_AT_ANY_TIME_YOU_CAN_CONVERT", ReplicCharacter.Girl,
                                 ReplicPosition.Left, CharacterExpression.Attention);

            introReplic.OnComplete += () =>
                {
                   // Step 4 is past every stage check in OnNeedToLaunchSoftTutorial, so later
                   // launches queue no stage.
                   SaveStep(4);
                };
        }

        #endregion

        #region GeneralPrivateMethods
        
        #endregion
        #endregion
    }
}
