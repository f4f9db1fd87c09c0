/*
 * Runs the level-4 soft tutorial as a queue of tutorial actions split into four groups: the locked
 * area around the cinema, the town quest to repair the city order desk, the farm quest to build a
 * plot, and opening the farm crops shop to pick a building. The launch handler reads the saved
 * step and queues only the groups whose step has not been saved yet. The last action of each group
 * saves the next step number, so a restarted tutorial resumes at the first unfinished group. The
 * helpers at the bottom find map objects and quest list items, mostly handed over as delegates so
 * the lookup happens when an action needs its target.
 */
using System;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel;
using Assets.Scripts.Engine.UI.Views.Hud;
using Assets.Scripts.Engine.UI.Views.Popups;
using AllaVex.Engine.UI.Extensions.QuestsBuildingPanel;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using UnityEngine;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using Collider = UnityEngine.Collider;
using Object = UnityEngine.Object;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial
{
    public class SoftTutorialViewIntroLevel4 : SoftTutorialView
    {
        /// <summary>
        /// Used by the launch handler to ignore launch requests meant for other soft tutorials.
        /// </summary>
        protected override SoftTutorialType SoftTutorialType
        {
            get { return SoftTutorialType.IntroLevel4; }
        }

        protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
        {
            if (softTutorialType != SoftTutorialType)
                return;

            base.OnNeedToLaunchSoftTutorial(softTutorialType);

            // Each group is queued only if its step is not saved yet. For example, a saved step of
            // 2 skips the locked-area and order-desk groups and queues the farm quest and shop
            // groups. A step of 4 or more queues nothing.
            int currentStep = CurrentSoftTutorialStep;

            if (currentStep <= 0)
                AddLockedAreaIntroActions();
            if (currentStep <= 1)
                AddRepairCityOrderDeskGoalIntroActions();
            if (currentStep <= 2)
                AddBuildAgriculaturalFieldGoalIntroActions();
            if (currentStep <= 3)
                AddShowFarmBuildingMenu();

            ActionCompletedCallback();
        }

        /// <summary>
        /// Points the camera at the locked area containing the cinema, waits for the unlock popup
        /// to open, then shows three lines of dialogue. It saves step 1 when the last line
        /// completes.
        /// </summary>
        private void AddLockedAreaIntroActions()
        {
            var lockedSubSectorView = FindSubSectorView();

            // With no matching locked area, the group is skipped and step 1 is saved right away,
            // while the actions are being queued.
            if (lockedSubSectorView == null)
            {
                SaveStep(1);
                return;
            }

            AddWaitForAllPanelsClosedAction();

            AddOnlyReplicAction(
                "SOFT_TUTORIAL_REPLIC_LEVEL_4_NOT_ENOUGH_SPACE",
                ReplicCharacter.Girl,
                ReplicPosition.Left,
                CharacterExpression.LookAt).SetCamera(
                lockedSubSectorView.SubSector.MapPositionCenter, 0.2f, 2f);
            var waitPanel = AddWaitForPanelShowAction(typeof(UnlockAreaPopupView));
            waitPanel.NeedDisableBuildingsColliders = true;
            waitPanel.SetHighlight(lockedSubSectorView.gameObject, true,
                VeilParams.GetVeilParamWithOffsets(150f, 150f, 150f, 150f));
            // This action disables building colliders, so the locked area's own collider is
            // switched back on after activation to keep the highlighted area tappable.
            waitPanel.OnActivateCompleted += () =>
            {
                lockedSubSectorView.CacheMonobehavior.GetCacheComponent<Collider>().enabled = true;
            };

            AddOnlyReplicAction(
                "SOFT_TUTORIAL_REPLIC_LEVEL_4_NOT_ENOUGH_RESOURCES",
                ReplicCharacter.Girl,
                ReplicPosition.Left,
                CharacterExpression.LookAt);

            var lastAction = AddOnlyReplicAction(
                "SOFT_TUTORIAL_REPLIC_LEVEL_4_LETS_GET_RESOURCES",
                ReplicCharacter.Girl,
                ReplicPosition.Left,
                CharacterExpression.LookAt);

            // Closes the unlock popup the player opened during the wait step, then records that
            // this group is done.
            lastAction.OnComplete += () =>
            {
                jUIManager.GetVisiblePanel<UnlockAreaPopupView>().Hide();
                SaveStep(1);
            };
        }

        /// <summary>
        /// Has the player open the town quest panel, press the repair-order-desk quest, repair the
        /// desk if needed, open its panel and hear two lines of dialogue. It saves step 2 at the
        /// end.
        /// </summary>
        private void AddRepairCityOrderDeskGoalIntroActions()
        {
            BusinessSectorsTypes type = BusinessSectorsTypes.Town;
            
            var questsPanelView = UIManager.GetPanel<QuestsBuildingPanelView>();

            AddWaitForAllPanelsClosedAction();

            TutorialActionShowPanel showPanelAction = AddShowBuildingPanelAction(
                typeof(QuestsBuildingPanelView),
                type,
                FindTownQuestBuildingGameObject,
                Vector2.zero,
                Vector2.zero,
                PointerMode.Tap,
                waitUntilFinish: false);
            showPanelAction.NeedDisableBuildingsColliders = true;
            showPanelAction.IsLookerCollidersActive = true;
            showPanelAction.IsNeedToLockSwipe = true;

            var action = AddOnlyReplicAction(
                "SOFT_TUTORIAL_REPLIC_LEVEL_4_LETS_DO_FIRST_STEP",
                ReplicCharacter.Girl,
                ReplicPosition.LeftBubbleUp,
                CharacterExpression.Hide,
                waitUntilFinish: false);
            // The line does not wait to finish, so the scroll and bounce run once it completes and
            // point the player at the quest item to press next.
            action.OnComplete += () =>
            {
                QuestInfoView item = questsPanelView.GetQuestItem(TutorialConst.QuestRepairCityOD);
                questsPanelView.ScrollTo(item);
                item.PlayBounce();
            };

            
            // The item finder is passed as a method group, so the quest item is looked up only
            // when the action runs, after the panel has been shown.
            TutorialActionPressButton pressButtonAction =
                AddPressButtonAction(FindQuestRepairCityOrderDeskItemGameObject, true, false);
            pressButtonAction.IsLookerCollidersActive = false;
            // Panel buttons stay disabled while the press is awaited so that only the quest item
            // responds. They are re-enabled before the panel is hidden.
            pressButtonAction.OnActivate += () =>
            {
                questsPanelView.SetButtonsAndTogglesEnabled(false);
            };
            pressButtonAction.OnComplete += () =>
            {
                questsPanelView.SetButtonsAndTogglesEnabled(true); 
                questsPanelView.Hide();
            };

            // The desk is looked up and its lock state read while the actions are queued, not when
            // they run.
            MapObjectView viewToRepair = FindCityOrderDeskView();

            
            // Repair actions are added only for a locked desk. An unlocked desk goes straight to
            // opening its panel.
            if (((IMapBuilding) viewToRepair.MapObjectModel).IsLocked)
            {
                var repairAction = AddRepairBuildingActions(
                    GetProperPositionForBuilding(viewToRepair.MapObjectModel), 
                    type,
                    FindCityOrderDeskGameObject,
                    viewToRepair);
                repairAction.NeedDisableBuildingsColliders = true;
                repairAction.IsLookerCollidersActive = true;
                repairAction.IsNeedToLockSwipe = true;
            }
            
            var showOrderDeskAction = AddShowBuildingPanelAction(
                typeof(CityOrderDeskPanelView),
                type,
                FindCityOrderDeskGameObject,
                Vector2.zero,
                Vector2.zero,
                PointerMode.Tap,
                waitUntilFinish: false);
            showOrderDeskAction.NeedDisableBuildingsColliders = true;
            showOrderDeskAction.IsLookerCollidersActive = true;
            showOrderDeskAction.IsNeedToLockSwipe = true;

            AddOnlyReplicAction("SOFT_TUTORIAL_REPLIC_LEVEL_4_COMPLETE_CITY_ORDER", 
                ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Cool);
            // The final line closes the order desk panel and saves step 2.
            AddOnlyReplicAction("SOFT_TUTORIAL_REPLIC_LEVEL_4_NEED_BREAD", 
                ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Cool)
                .OnComplete += () => 
                {
                    jUIManager.HidePanel<CityOrderDeskPanelView>();
                    SaveStep(2);
                };
        }

        /// <summary>
        /// Follows the same pattern as the order desk group for the farm quest panel and the
        /// build-one-plot quest, except the step is saved as soon as the quest item is pressed.
        /// </summary>
        private void AddBuildAgriculaturalFieldGoalIntroActions()
        {
            BusinessSectorsTypes type = BusinessSectorsTypes.Farm;
            var questsPanelView = UIManager.GetPanel<QuestsBuildingPanelView>();

            AddWaitForAllPanelsClosedAction();

            TutorialActionShowPanel showPanelAction = AddShowBuildingPanelAction(
                typeof(QuestsBuildingPanelView),
                type,
                FindFarmQuestBuildingGameObject,
                Vector2.zero,
                Vector2.zero,
                PointerMode.Tap,
                waitUntilFinish: false);
            showPanelAction.NeedDisableBuildingsColliders = true;
            showPanelAction.IsLookerCollidersActive = true;
            showPanelAction.IsNeedToLockSwipe = true;
                
            var action = AddOnlyReplicAction(
                "SOFT_TUTORIAL_REPLIC_LEVEL_4_FARM_QUESTS_INTRO",
                ReplicCharacter.Farmer,
                ReplicPosition.LeftBubbleUp,
                CharacterExpression.Hide,
                waitUntilFinish: false);
            action.OnComplete += () =>
            {
                QuestInfoView item = questsPanelView.GetQuestItem(TutorialConst.QuestBuildOnePlot);
                questsPanelView.ScrollTo(item);
                item.PlayBounce();
            };


            TutorialActionPressButton pressButtonAction =
                AddPressButtonAction(FindQuestBuildOnePlotItemGameObject, true, false);
            pressButtonAction.IsLookerCollidersActive = false;
            pressButtonAction.OnActivate += () =>
            {
                questsPanelView.SetButtonsAndTogglesEnabled(false);
            };
            pressButtonAction.OnComplete += () =>
            {
                questsPanelView.SetButtonsAndTogglesEnabled(true); 
                questsPanelView.Hide();

                // Saving step 3 here means the group counts as done once the quest item is pressed
                // and the panel is hidden.
                SaveStep(3);
            };
        }

        /// <summary>
        /// Has the player press the agro HUD button to open the farm crops shop, then choose a
        /// building of the given type id. Step 4 is saved when the building is chosen.
        /// </summary>
        private void AddShowFarmBuildingMenu()
        {
            AddWaitForAllPanelsClosedAction();

            var hudView = UIManager.GetPanel<HudView>();
            // This id and the literal passed to the shop finder below must stay equal, or the
            // highlighted shop item and the required choice would differ.
            Id<IMapObjectType> mapObjectType = new Id<IMapObjectType>(127);

            var showMenuAction = AddPressBuildingsShopAction(
                BusinessSectorsTypes.Farm,
                BuildingsCategories.Crops,
                hudView.ButtonAgro,
                string.Empty,
                ReplicCharacter.Girl,
                ReplicPosition.Left,
                CharacterExpression.Idle);
            // All HUD buttons are disabled first and the agro button is turned back on afterwards.
            // Reversing the order would leave the only allowed button disabled.
            showMenuAction.OnActivate += () =>
            {
                // lock interaction with UI except buildings bar
                hudView.SetButtonsAndTogglesEnabled(false);

                hudView.AnimationButtonAgro.enabled = true;
                hudView.GameObjectButtonAgro.SetActive(true);
                hudView.GameObjectParticlesAgro.SetActive(true);
                hudView.ButtonAgro.enabled = true;
            };
            // Only the animation and the particles are switched off again. The agro button object
            // is left active.
            showMenuAction.OnComplete += () =>
            {
                hudView.SetButtonsAndTogglesEnabled(true);
                
                hudView.AnimationButtonAgro.enabled = false;
                hudView.GameObjectParticlesAgro.SetActive(false);
            };

            var shopView = UIManager.GetPanel<BuildingsShopPanelView>();

            // Built through the injection binder and added straight to ActionsToDoList, so it runs
            // after the shop action queued just above.
            var chooseBuildingAction = jInjectionBinder.GetInstance<TutorialActionChooseBuilding>();
            chooseBuildingAction.Init(
                () => FindObjectInShop(shopView, (Id<IMapObjectType>) 127L), true,
                VeilParams.GetVeilParamWithOffsets(0.03f, 0.05f, 0.03f, 0.35f));
            chooseBuildingAction.MapObjectTypesNeedToChoose.Add(mapObjectType);
            chooseBuildingAction.SectorID = BusinessSectorsTypes.Farm;
            chooseBuildingAction.DontDragToPosition = false;

            // Step 4 is the last step saved by this tutorial.
            chooseBuildingAction.OnComplete += () => { SaveStep(4); };

            ActionsToDoList.Add(chooseBuildingAction);
        }
        
        #region Helpers

        /// <summary>
        /// Finds the town map's cinema and returns the view of the first locked sub-sector whose
        /// area contains it. It logs a warning and returns null if none does.
        /// </summary>
        private LockedSubSectorView FindSubSectorView()
        {
            Id<IBusinessSector> businessSector = BusinessSectorsTypes.Town.GetBusinessSectorId();

            var cityMap = jGameManager.GetMap(businessSector);
            var cityMapView = jGameManager.GetMapView(businessSector);
            
            var cinemaMapObj = cityMap.FindMapObject(MapObjectintTypes.Cinema);

            for (int i = 0; i < cityMap.SubSectors.LockedSectors.Count; i++)
            {
                LockedSector lockedSector = cityMap.SubSectors.LockedSectors[i];
                if (lockedSector.SubSector.IsObjectInArea(cinemaMapObj))
                    return cityMapView.GetLockedSubSectorView(lockedSector.SubSector.Id);
            }
            
            jDebug.LogWarning("SoftTutorialViewIntroLevel4: Could not find cinema locked area!!!");
            return null;
        }

        /// <summary>
        /// Returns the game object of the quest building on the town map, used as the tap target
        /// for opening the quest panel.
        /// </summary>
        private GameObject FindTownQuestBuildingGameObject()
        {
            return FindMapObjectViewOnMapByType(
                BusinessSectorsTypes.Town,
                MapObjectintTypes.Quests).gameObject;
        }
        
        /// <summary>
        /// Returns the game object of the quest building on the farm map.
        /// </summary>
        private GameObject FindFarmQuestBuildingGameObject()
        {
            return FindMapObjectViewOnMapByType(
                BusinessSectorsTypes.Farm,
                MapObjectintTypes.Quests).gameObject;
        }

        /// <summary>
        /// Reads the repair-order-desk quest item from the quest panel at call time, so the action
        /// can fetch it after the panel is shown.
        /// </summary>
        private GameObject FindQuestRepairCityOrderDeskItemGameObject()
        {
            var questsPanelView = UIManager.GetPanel<QuestsBuildingPanelView>();
            return questsPanelView.GetQuestItem(TutorialConst.QuestRepairCityOD).gameObject;
        }
        
        /// <summary>
        /// Reads the build-one-plot quest item from the quest panel at call time.
        /// </summary>
        private GameObject FindQuestBuildOnePlotItemGameObject()
        {
            var questsPanelView = UIManager.GetPanel<QuestsBuildingPanelView>();
            return questsPanelView.GetQuestItem(TutorialConst.QuestBuildOnePlot).gameObject;
        }

        /// <summary>
        /// Looks up the city order desk on the town map. It is used both to check the lock state
        /// while queuing and, through the game-object helper below, as an action target.
        /// </summary>
        private MapObjectView FindCityOrderDeskView()
        {
            return FindMapObjectViewOnMapByType(
                BusinessSectorsTypes.Town,
                MapObjectintTypes.CityOrderDesk);
        }

        /// <summary>
        /// Repeats the lookup on every call instead of caching it, so each action gets the desk
        /// view as it is when the action runs.
        /// </summary>
        private GameObject FindCityOrderDeskGameObject()
        {
            return FindCityOrderDeskView().gameObject;
        }

        #endregion

    }
}
