/*
 * Builds the tutorial step that starts iron production in both of the HeavyIndustry mine's slots,
 * and does nothing for any other step type. First an action opens MinePanelView by tapping the
 * mine. When that action activates, it stops the panel from collecting products as it opens and
 * hides the world-space ready-products controller. The base helper then appends two
 * start-production actions for IronID, with slot values 0 and 1. Every action in the list then has
 * its ParentView set to this view. The open-panel action is also kept in a field.
 */
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Extensions.QuestsBuildingPanel;
using Assets.Scripts.Engine.UI.Views.Popups;
using AllaVex.Engine.UI.Views.NotEnoughtResourcesPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.MinePanel;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using System;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class HardTutorialViewProduceTwoIron : HardTutorialView
    {
        private TutorialActionShowPanel _actionOpenMinePanel;
        
        public override void OnTutorialStepStarted(StepType stepType, System.Action onComplete)
        {
            if (stepType != StepType.ProduceTwoIron)
            {
                return;
            }                      
            
            base.OnTutorialStepStarted(stepType, onComplete);
            
            var mine = FindMine();
            var minePanel = UIManager.GetPanel<MinePanelView>();
            
            _actionOpenMinePanel = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            // The mine's GameObject is looked up through the method group when the action calls
            // it, not during setup.
            _actionOpenMinePanel.Init(FindMineGameObject, true);
            _actionOpenMinePanel.OnActivate += () =>
            {
                // Both settings are changed only when this action activates. Nothing in this file
                // restores them.
                minePanel.CollectProductsOnShow = false;
                jWorldSpaceCanvas.ReadyProudctsController.gameObject.SetActive(false);
            };
            _actionOpenMinePanel.TargetPanelType = typeof(MinePanelView);
            _actionOpenMinePanel.NeedDisableBuildingsColliders = true;
            _actionOpenMinePanel.PermittedColliderBuilding = mine;
            _actionOpenMinePanel.IsNeedToLockSwipe = true;
            _actionOpenMinePanel.IsLookerCollidersActive = true;
            _actionOpenMinePanel.SetCamera(GetProperPositionForBuilding(mine.MapObjectModel), 0f, 2f);
            ActionsToDoList.Add(_actionOpenMinePanel);
            
            // The two calls differ only in the second argument, 0 and then 1.
            AddStartProductionAction(TutorialConst.IronID, 0, MapObjectintTypes.Mine, BusinessSectorsTypes.HeavyIndustry);
            AddStartProductionAction(TutorialConst.IronID, 1, MapObjectintTypes.Mine, BusinessSectorsTypes.HeavyIndustry);

            // This loop covers every action in ActionsToDoList, including those added by the base
            // call and by AddStartProductionAction. It must run after all of them have been added.
            foreach (var action in ActionsToDoList)
            {
                action.ParentView = this;
            }

            ActionCompletedCallback();
        }

        private GameObject FindMineGameObject()
        {
            return FindMine().CacheMonobehavior.CachedGameObject;
        }

        private MapObjectView FindMine()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Mine);
        }

        /// <summary>
        /// Returns the GameObject of the Town-sector Quests building.
        /// </summary>
        private GameObject FindQuestBuildingGameObject()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.Quests).gameObject;
        }
        
        /// <summary>
        /// Returns the quest item for QuestSecondGoalID from QuestsBuildingPanelView.
        /// </summary>
        private GameObject GetButton()
        {
            var questsBuildingPanelView = UIManager.GetPanel<QuestsBuildingPanelView>();
            return questsBuildingPanelView.GetQuestItem(TutorialConst.QuestSecondGoalID).gameObject;
        }
        
        private GameObject FindDwellingGameObject()
        {
            return FindDwelling().CacheMonobehavior.CachedGameObject;
        }

        /// <summary>
        /// The dwelling house is found in the Town sector at the Residental3Pos cell, with 1 as an
        /// extra argument.
        /// </summary>
        private MapObjectView FindDwelling()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.Town, MapObjectintTypes.DwellingHouse, 1, TutorialConst.Residental3Pos.intX, TutorialConst.Residental3Pos.intY);
        }       
    }
}
