/*
 * Builds the scripted action sequences for several hard-tutorial steps: collecting quest rewards,
 * collecting city taxes, shipping two iron products from the mine, showing single SetReplic lines,
 * and fast-finishing construction of specific buildings. Each class overrides
 * OnTutorialStepStarted and returns at once unless the incoming StepType is its own. For its own
 * step it calls the base implementation and then appends actions to the inherited ActionsToDoList
 * in the order they should run, either through Add* helpers or by resolving an action from
 * jInjectionBinder and adding it by hand. Actions share state only through captured locals, such
 * as the quest item found when the quests panel finishes showing, which a later action reads. Most
 * steps disable the HUD or panel buttons when an action activates and re-enable them when it
 * completes, and every step ends by calling ActionCompletedCallback after its list is built.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.MinePanel;
using AllaVex.Engine.UI.Extensions.QuestsBuildingPanel;
using AllaVex.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using Assets.Scripts.Engine.UI.Views.Popups;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    /// <summary>
    /// Step that opens the quests building panel, scrolls to the first-goal quest, highlights its
    /// Collect button, then waits for the reward popup to close.
    /// </summary>
    public class HardTutorialViewCollectRewardsForFirstGoal : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            // Any other step type returns without touching state, so only the class whose step
            // matches builds actions.
            if (stepType != StepType.CollectRewardsForFirstGoal)
            {
                return;
            }
            // Base is called only for the matching step, before any action is added to
            // ActionsToDoList.
            base.OnTutorialStepStarted(stepType, onComplete);

            // Resolved once up front so every closure below works on the same panel instance.
            QuestsBuildingPanelView questsPanelView = Assets.LanraRa.UI.Core.Views.UIManager.GetPanel<QuestsBuildingPanelView>();
            // Shared by the closures: it stays null until the show-panel action completes, and the
            // press-button action reads it afterwards, so these two actions must stay in this
            // order in the list.
            QuestInfoView questItem = null;
            // FindQuestBuildingGameObject is passed as a delegate rather than called here; both
            // offsets are zero and the pointer is a tap.
            TutorialActionShowPanel action = AddShowBuildingPanelAction(typeof(QuestsBuildingPanelView),
                BusinessSectorsTypes.Town, FindQuestBuildingGameObject,
                Vector2.zero, Vector2.zero, PointerMode.Tap);
            action.SetReplic("TUTORIAL_REPLIC_FIRST_GOAL_COMPLETED", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt);
            // After the panel is shown, the first-goal quest entry is looked up and scrolled into
            // view so the next action has a concrete button to highlight.
            action.OnComplete += () =>
            {
                questItem = questsPanelView.GetQuestItem(TutorialConst.QuestFirstGoalID);
                questsPanelView.ScrollTo(questItem);
            };

            // Resolved from the injection binder and added by hand because its target is not known
            // until questItem has been found.
            TutorialActionPressButton pressButtonAction = jInjectionBinder.GetInstance<TutorialActionPressButton>();
            // Initialised with no target object; the real highlight is switched in
            // OnActivateCompleted once questItem is available.
            pressButtonAction.Init((GameObject)null, veilParams: new VeilParams { PointerMode = PointerMode.Tap });
            pressButtonAction.IsLookerCollidersActive = false;
            // Panel buttons and toggles are disabled while this action is active and restored in
            // OnComplete.
            pressButtonAction.OnActivate += () =>
            {
                questsPanelView.SetButtonsAndTogglesEnabled(false);
            };
            pressButtonAction.OnComplete += () =>
            {
                questsPanelView.SetButtonsAndTogglesEnabled(true);
            };
            // If the quest entry was found, its Collect button is highlighted and a click finishes
            // the action; if not, the action finishes at once so the sequence does not wait on a
            // button that was never found.
            pressButtonAction.OnActivateCompleted += () =>
            {
                if (questItem != null)
                {
                    pressButtonAction.SwitchHighlight(questItem.CollectButton.gameObject);
                    questItem.CollectButton.onClick.AddListener(() =>
                    {
                        // The listener is never removed in this code, so later clicks reach it
                        // too; IsCompleted keeps DoCompleteAction from running a second time.
                        if (!pressButtonAction.IsCompleted)
                        {
                            pressButtonAction.DoCompleteAction();
                        }
                    });
                }
                else
                {
                    // Same guard on the missing-entry path, in case the action was already
                    // completed.
                    if (!pressButtonAction.IsCompleted)
                    {
                        pressButtonAction.DoCompleteAction();
                    }
                }
            };

            ActionsToDoList.Add(pressButtonAction);

            // One-second pause between pressing Collect and waiting for the reward popup.
            AddWaitForSecondsAction(1f);

            RewardBoxPopupView rewardBoxPopup = Assets.LanraRa.UI.Core.Views.UIManager.GetPanel<RewardBoxPopupView>();
            TutorialActionWaitForPanelClose waitPanelClose = AddWaitForPanelCloseAction(rewardBoxPopup);
            waitPanelClose.IsLookerCollidersActive = false;
            // The full-screen blocker is hidden at both activation stages so the reward popup
            // stays reachable while this action waits for it to close.
            waitPanelClose.OnActivate += () =>
            {
                jTutorialViewSharedControls.FullBlockerGUI.Hide();
            };
            waitPanelClose.OnActivateCompleted += () =>
            {
                jTutorialViewSharedControls.FullBlockerGUI.Hide();
            };

            // Called once, after every action for this step has been queued.
            ActionCompletedCallback();
        }

        /// <summary>
        /// Returns the GameObject of the Quests map object in the Town sector, used as the target
        /// of the show-panel action.
        /// </summary>
        private GameObject FindQuestBuildingGameObject()
        {
            MapObjectView questBuilding = FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town,
                MapObjectintTypes.Quests);
            return questBuilding.gameObject;
        }
    }

    /// <summary>
    /// Step that moves the camera to the city hall, shows its tax attention, and completes when
    /// taxes are collected, or immediately if none are ready.
    /// </summary>
    public class HardTutorialViewCollectTaxes : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.CollectTaxes)
            {
                return;
            }

            base.OnTutorialStepStarted(stepType, onComplete);

            // One-second wait that also moves the camera to the city hall position with the same
            // arguments the next action uses, so the view is already in place.
            TutorialActionWaitForSecond action = AddWaitForSecondsAction(1.0f);
            action.SetCamera(TutorialConst.CityHallCameraPos, 0.5f, 2f);

            HudView hudView = Assets.LanraRa.UI.Core.Views.UIManager.GetPanel<HudView>();
            // Built by hand because its completion depends on the tax state checked when it
            // activates.
            TutorialActionShowPanel actionShowPanel = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            // FindCityHallAttention is the target finder; it also makes the hall's attentions
            // visible as a side effect.
            actionShowPanel.Init(FindCityHallAttention, true);
            actionShowPanel.IsLookerCollidersActive = false;
            actionShowPanel.NeedDisableBuildingsColliders = true;
            actionShowPanel.SetReplic("TUTORIAL_REPLIC_WELL_DONE_CITIZENS_GENERATED_TAXES", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt);
            actionShowPanel.SetCamera(TutorialConst.CityHallCameraPos, 0.5f, 2f);
            // The check runs after activation, not when the step starts, so it sees the taxes at
            // that moment: with nothing ready the action completes at once; otherwise the coin
            // attention and its short popup are forced visible and the action completes on the
            // next TaxesCollected dispatch, ignoring the dispatched value.
            actionShowPanel.OnActivateCompleted += () =>
            {
                hudView.SetButtonsAndTogglesEnabled(false);
                if (!jPlayerProfile.UserCity.CityTaxes.IsReadyToCollect)
                {
                    actionShowPanel.DoCompleteAction();
                }
                else
                {
                    BuildingStatesAttentionView coinAttention = GetCoinAttention();
                    if (coinAttention != null)
                    {
                        coinAttention.ShortPopup.gameObject.SetActive(true);
                        coinAttention.gameObject.SetActive(true);
                    }

                    jPlayerProfile.UserCity.CityTaxes.TaxesCollected.AddOnce(v =>
                    {
                        actionShowPanel.DoCompleteAction();
                    });
                }
            };
            // HUD controls are restored on completion whichever branch completed the action.
            actionShowPanel.OnComplete += () =>
            {
                hudView.SetButtonsAndTogglesEnabled(true);
            };
            ActionsToDoList.Add(actionShowPanel);

            ActionCompletedCallback();
        }

        /// <summary>
        /// Uses the same lookup arguments as FindCityHallAttention, so both resolve the same city
        /// hall view; returns its attention's BuildingStatesAttentionView component.
        /// </summary>
        private BuildingStatesAttentionView GetCoinAttention()
        {
            MapObjectView hall = FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town,
                MapObjectintTypes.CityHall, -9999);
            return hall.GetAttentionGameObject().GetComponent<BuildingStatesAttentionView>();
        }

        /// <summary>
        /// Returns null when no view is found or the found view is not a CityHallMapObjectView;
        /// otherwise attentions are shown before the attention object is returned so the
        /// highlighted object is visible.
        /// </summary>
        private GameObject FindCityHallAttention()
        {
            CityHallMapObjectView mapObjectView = FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town,
                MapObjectintTypes.CityHall, -9999) as CityHallMapObjectView;
            if (mapObjectView != null)
            {
                mapObjectView.ShowAttentions();
                return mapObjectView.GetAttentionGameObject();
            }
            return null;
        }
    }

    /// <summary>
    /// Step in which the player ships two iron products from the mine's ready-product markers, one
    /// shipping action per unit.
    /// </summary>
    public class HardTutorialViewCollectTwoIron : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.CollectTwoIron)
            {
                return;
            }
		
            base.OnTutorialStepStarted(stepType, onComplete);

            // Found once; its model only sets the camera position of the first shipping action.
            MapObjectView mineMapObject = FindMine();

            MinePanelView minePanel = Assets.LanraRa.UI.Core.Views.UIManager.GetPanel<MinePanelView>();

            HudView hudView = Assets.LanraRa.UI.Core.Views.UIManager.GetPanel<HudView>();

            // The SetReplic line is queued first, so it plays before either shipping action.
            AddOnlyReplicAction("TUTORIAL_REPLIC_CRAFT_A_METAL_BAR", ReplicCharacter.Engineer);

            TutorialActionShipProductFromFactory action = jInjectionBinder.GetInstance<TutorialActionShipProductFromFactory>();
            // Both shipping actions use FindProduct, so each one targets whichever mine product
            // marker is present in the world-space container when it looks.
            action.Init(FindProduct, true);
            // Only this first action moves the camera; the second one leaves the camera where this
            // one put it.
            action.SetCamera(GetProperPositionForBuilding(mineMapObject.MapObjectModel), 0, 2f);
            action.Product = TutorialConst.IronID;
            action.IsLookerCollidersActive = false;
            action.IsNeedToLockSwipe = true;
            action.NeedDisableBuildingsColliders = true;
            // On activation the mine panel is hidden and set to collect products when next shown,
            // and the ready-products controller is switched on so markers exist for FindProduct to
            // return.
            action.OnActivate += () =>
            {
                minePanel.Hide();
                minePanel.CollectProductsOnShow = true;
                jWorldSpaceCanvas.ReadyProudctsController.gameObject.SetActive(true);
                hudView.SetButtonsAndTogglesEnabled(false);
            };
            action.OnComplete += () =>
            {
                hudView.SetButtonsAndTogglesEnabled(true);
            };
            ActionsToDoList.Add(action);

            // Second shipping action for the second unit; it repeats the product and collider
            // settings but not the panel and controller setup, which the first action has already
            // done.
            TutorialActionShipProductFromFactory action2 = jInjectionBinder.GetInstance<TutorialActionShipProductFromFactory>();
            action2.Init(FindProduct, true);
            action2.IsLookerCollidersActive = false;
            action2.IsNeedToLockSwipe = true;
            action2.Product = TutorialConst.IronID;
            action2.NeedDisableBuildingsColliders = true;
            action2.OnActivate += () =>
            {
                hudView.SetButtonsAndTogglesEnabled(false);
            };
            action2.OnComplete += () =>
            {
                hudView.SetButtonsAndTogglesEnabled(true);
            };
            ActionsToDoList.Add(action2);

            ActionCompletedCallback();
        }

        /// <summary>
        /// Walks the current pooled items of the ready-products container and returns the tap area
        /// of the first one whose map object is a Mine, or null when there is none. The direct cast
        /// throws for items of any other type, so the null check only skips null entries.
        /// </summary>
        private GameObject FindProduct()
        {
            foreach (Assets.LanraRa.Utilities.Pulls.IPullableObject pullableObject in jWorldSpaceCanvas.ReadyProudctsController.ItemContainer.CurrentItems)
            {
                ReadyProductItem readyProductItem = (ReadyProductItem)pullableObject;
                if (readyProductItem != null && readyProductItem.MapObjectView.MapObjectModel.MapObjectType ==
                    MapObjectintTypes.Mine)
                {
                    return readyProductItem.ButtonTapArea;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up the Mine in the HeavyIndustry sector.
        /// </summary>
        private MapObjectView FindMine()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry,
                MapObjectintTypes.Mine);
        }
    }

    /// <summary>
    /// Step that only shows one SetReplic line and then finishes.
    /// </summary>
    class HardTutorialViewCongrats : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.Congrats)
            {
                return;
            }
            base.OnTutorialStepStarted(stepType, onComplete);

            AddOnlyReplicAction("TUTORIAL_REPLIC_SUPERB", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Cool);
            ActionCompletedCallback();
        }
    }

    /// <summary>
    /// Works like the first-goal reward step but for the second-goal quest, preceded by a SetReplic
    /// line, and closes the quests panel once the reward popup closes.
    /// </summary>
    class HardTutorialViewCongratsTwo : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.CongratsTwo)
            {
                return;
            }
            base.OnTutorialStepStarted(stepType, onComplete);

            AddOnlyReplicAction("TUTORIAL_REPLIC_CONGRATS_FINISH", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Cool);

            QuestsBuildingPanelView questsPanelView = Assets.LanraRa.UI.Core.Views.UIManager.GetPanel<QuestsBuildingPanelView>();
            QuestInfoView questItem = null;
            TutorialActionShowPanel action = AddShowBuildingPanelAction(typeof(QuestsBuildingPanelView),
                BusinessSectorsTypes.Town, FindQuestBuildingGameObject,
                Vector2.zero, Vector2.zero, PointerMode.Tap);
            // Same lookup and scroll as the first-goal step, using the second-goal quest ID.
            action.OnComplete += () =>
            {
                questItem = questsPanelView.GetQuestItem(TutorialConst.QuestSecondGoalID);
                questsPanelView.ScrollTo(questItem);
            };

            TutorialActionPressButton pressButtonAction = jInjectionBinder.GetInstance<TutorialActionPressButton>();
            pressButtonAction.Init((GameObject)null, veilParams: new VeilParams { PointerMode = PointerMode.Tap });
            // Unlike the first-goal step, looker colliders stay active and the panel's buttons are
            // not disabled while this action runs.
            pressButtonAction.IsLookerCollidersActive = true;
            pressButtonAction.OnActivateCompleted += () =>
            {
                if (questItem != null)
                {
                    pressButtonAction.SwitchHighlight(questItem.CollectButton.gameObject);
                    questItem.CollectButton.onClick.AddListener(() =>
                    {
                        if (!pressButtonAction.IsCompleted)
                        {
                            pressButtonAction.DoCompleteAction();
                        }
                    });
                }
                else
                {
                    if (!pressButtonAction.IsCompleted)
                    {
                        pressButtonAction.DoCompleteAction();
                    }
                }
            };

            ActionsToDoList.Add(pressButtonAction);

            AddWaitForSecondsAction(1f);

            RewardBoxPopupView rewardBoxPopup = Assets.LanraRa.UI.Core.Views.UIManager.GetPanel<RewardBoxPopupView>();
            TutorialActionWaitForPanelClose waitPanelClose = AddWaitForPanelCloseAction(rewardBoxPopup);
            waitPanelClose.IsLookerCollidersActive = false;
            waitPanelClose.OnActivate += () =>
            {
                jTutorialViewSharedControls.FullBlockerGUI.Hide();
            };
            waitPanelClose.OnActivateCompleted += () =>
            {
                jTutorialViewSharedControls.FullBlockerGUI.Hide();
            };
            // Once the reward popup closes, the quests panel is hidden, ending this step's use of
            // it.
            waitPanelClose.OnComplete += () =>
            {
                questsPanelView.Hide();
            };

            ActionCompletedCallback();
        }

        /// <summary>
        /// Same lookup as in the first-goal step: the GameObject of the Town sector's Quests map
        /// object.
        /// </summary>
        private GameObject FindQuestBuildingGameObject()
        {
            MapObjectView questBuilding = FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town,
                MapObjectintTypes.Quests);
            return questBuilding.gameObject;
        }
    }

    /// <summary>
    /// Fast-finish step for the EntertainmentBuilding in the Town sector, with the camera aimed at
    /// that building.
    /// </summary>
    public class HardTutorialViewFastFinishBuildHappinesBuilding : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.FastFinishBuildHappinesBuilding)
            {
                return;
            }
            base.OnTutorialStepStarted(stepType, onComplete);

            HudView hudView = Assets.LanraRa.UI.Core.Views.UIManager.GetPanel<HudView>();

            // When the helper returns null, no camera or HUD handlers are attached, but the step
            // still ends with ActionCompletedCallback.
            TutorialActionBuildingFastFinishButtonActivated action = AddFastFinishBuildindActions(BusinessSectorsTypes.Town,
                MapObjectintTypes.EntertainmentBuilding, false, false);
            MapObjectView entertaimentView = FindEntertaiment();
            if (action != null)
            {
                // Camera position is derived from the building's model through
                // GetProperPositionForBuilding.
                action.SetCamera(GetProperPositionForBuilding(entertaimentView.MapObjectModel), 0.1f, 2f);
                if (action != null)
                {
                    // HUD controls are disabled only after activation completes and are restored
                    // when the action completes.
                    action.OnActivateCompleted += () =>
                                                  {
                                                      hudView.SetButtonsAndTogglesEnabled(false);
                                                  };

                    action.OnComplete += () =>
                                         {
                                             hudView.SetButtonsAndTogglesEnabled(true);
                                         };
                }
            }
            ActionCompletedCallback();
        }

        public MapObjectView FindEntertaiment()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town,
                MapObjectintTypes.EntertainmentBuilding);
        }
    }

    /// <summary>
    /// Fast-finish step for the Factory in the HeavyIndustry sector.
    /// </summary>
    public class HardTutorialViewFastFinishBuildMetalBarsFactory : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.FastFinishBuildMetalBarsFactory)
            {
                return;
            }
            base.OnTutorialStepStarted(stepType, onComplete);

            HudView hudView = Assets.LanraRa.UI.Core.Views.UIManager.GetPanel<HudView>();
            MinePanelView minePanel = Assets.LanraRa.UI.Core.Views.UIManager.GetPanel<MinePanelView>();

            TutorialActionBuildingFastFinishButtonActivated action = AddFastFinishBuildindActions(
                BusinessSectorsTypes.HeavyIndustry,
                MapObjectintTypes.Factory, false, false);
            MapObjectView factoryView = FindMetalBarsView();
            if (action != null)
            {
                action.SetCamera(GetProperPositionForBuilding(factoryView.MapObjectModel), 0.1f, 2f);
                if (action != null)
                {
                    // Reverses the mine setup made in the CollectTwoIron step: the mine panel
                    // stops collecting on show and the ready-product markers are hidden while the
                    // factory is being finished.
                    action.OnActivate += () =>
                    {
                        minePanel.CollectProductsOnShow = false;
                        jWorldSpaceCanvas.ReadyProudctsController.gameObject.SetActive(false);
                    };

                    action.OnActivateCompleted += () =>
                    {
                        hudView.SetButtonsAndTogglesEnabled(false);
                    };

                    action.OnComplete += () =>
                    {
                        hudView.SetButtonsAndTogglesEnabled(true);
                    };
                }
            }
            ActionCompletedCallback();
        }

        public MapObjectView FindMetalBarsView()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry,
                MapObjectintTypes.Factory);
        }
    }

    /// <summary>
    /// Fast-finish step for a DwellingHouse in the Town sector, using the fixed
    /// ResidentialCameraPos instead of a position derived from the building.
    /// </summary>
    public class HardTutorialViewFastFinishBuildResidental : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.FastFinishBuildResidental)
            {
                return;
            }
            base.OnTutorialStepStarted(stepType, onComplete);

            HudView hudView = Assets.LanraRa.UI.Core.Views.UIManager.GetPanel<HudView>();

            TutorialActionBuildingFastFinishButtonActivated action = AddFastFinishBuildindActions(BusinessSectorsTypes.Town,
                MapObjectintTypes.DwellingHouse, false, false);

            if (action != null)
            {
                action.SetCamera(TutorialConst.ResidentialCameraPos, 0.1f, 2f);
                if (action != null)
                {
                    action.OnActivateCompleted += () =>
                                                  {
                                                      hudView.SetButtonsAndTogglesEnabled(false);
                                                  };

                    action.OnComplete += () =>
                                         {
                                             hudView.SetButtonsAndTogglesEnabled(true);
                                         };
                }
            }
            ActionCompletedCallback();
        }
    }
    /// <summary>
    /// Same flow as the first residential step, with the camera at SecondResidentialCameraPos.
    /// </summary>
    public class HardTutorialViewFastFinishBuildSecondResidental : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.FastFinishBuildSecondResidental)
            {
                return;
            }
            base.OnTutorialStepStarted(stepType, onComplete);

            HudView hudView = Assets.LanraRa.UI.Core.Views.UIManager.GetPanel<HudView>();

            TutorialActionBuildingFastFinishButtonActivated action = AddFastFinishBuildindActions(BusinessSectorsTypes.Town,
                MapObjectintTypes.DwellingHouse, false, false);

            if (action != null)
            {
                action.SetCamera(TutorialConst.SecondResidentialCameraPos, 0.1f, 2f);
                if (action != null)
                {
                    action.OnActivateCompleted += () =>
                    {
                        hudView.SetButtonsAndTogglesEnabled(false);
                    };

                    action.OnComplete += () =>
                    {
                        hudView.SetButtonsAndTogglesEnabled(true);
                    };
                }
            }
            ActionCompletedCallback();
        }
    }
    /// <summary>
    /// Third residential fast-finish; unlike the first two, the house is chosen by explicit
    /// coordinates from TutorialConst.Residental3Pos.
    /// </summary>
    public class HardTutorialViewFastFinishBuildThirdResidental : HardTutorialView
    {
        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.FastFinishBuildThirdResidental)
            {
                return;
            }
            base.OnTutorialStepStarted(stepType, onComplete);

            HudView hudView = Assets.LanraRa.UI.Core.Views.UIManager.GetPanel<HudView>();

            TutorialActionBuildingFastFinishButtonActivated action = AddFastFinishBuildindActions(BusinessSectorsTypes.Town,
                MapObjectintTypes.DwellingHouse, false, false, xPos: TutorialConst.Residental3Pos.intX, yPos: TutorialConst.Residental3Pos.intY);

            if (action != null)
            {
                // Reuses SecondResidentialCameraPos rather than a camera position of its own.
                action.SetCamera(TutorialConst.SecondResidentialCameraPos, 0.1f, 2f);
                action.OnActivateCompleted += () =>
                {
                    hudView.SetButtonsAndTogglesEnabled(false);
                };

                action.OnComplete += () =>
                {
                    hudView.SetButtonsAndTogglesEnabled(true);
                };
            }
            ActionCompletedCallback();
        }
    }
}
