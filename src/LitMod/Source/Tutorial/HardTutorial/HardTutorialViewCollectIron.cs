/*
 * Runs the tutorial step in which the player collects the mine's ready product from the
 * world-space overlay. OnTutorialStepStarted adds a single ship-product action aimed at the mine
 * and then calls ActionCompletedCallback. While that action runs, the camera is on the mine,
 * swiping is locked, building colliders are disabled and HUD controls stay off until it completes.
 */
#region using directives

using System;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;

#endregion

namespace AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial
{
    public class HardTutorialViewCollectIron : HardTutorialView
    {
        public HardTutorialViewCollectIron()
        {
        }

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.CollectIron)
                return;

            base.OnTutorialStepStarted(stepType, onComplete);


            MapObjectView mapObjectView = FindMine();
            HudView hudView = UIManager.GetPanel<HudView>();
            
            TutorialActionShipProductFromFactory shipProduct = jInjectionBinder.GetInstance<TutorialActionShipProductFromFactory>();
            // Init gets the FindProduct lookup itself rather than its result, so finding the tap
            // area is left to the action.
            shipProduct.Init(FindProduct);
            shipProduct.SetCamera(GetProperPositionForBuilding(mapObjectView.MapObjectModel), 0f, 2f);
            shipProduct.IsLookerCollidersActive = false;
            shipProduct.IsNeedToLockSwipe = true;
            shipProduct.SetReplic("TUTORIAL_REPLIC_COLLECT_IRON", ReplicCharacter.Engineer, ReplicPosition.Left, CharacterExpression.LookAt, false);
            shipProduct.NeedDisableBuildingsColliders = true;
            // HUD controls are locked from activation to completion, so the overlay tap is the way
            // to finish the step.
            shipProduct.OnActivate += delegate 
            {
                hudView.SetButtonsAndTogglesEnabled(false);
            };
            shipProduct.OnComplete += delegate
            {
                hudView.SetButtonsAndTogglesEnabled(true);
            };
            
            ActionsToDoList.Add(shipProduct);

            ActionCompletedCallback();
        }
        
        /// <summary>
        /// Scans the overlay's current pooled items in container order and returns the tap area of
        /// the first item whose map object is a Mine. Returns null when no mine product is shown.
        /// </summary>
        private GameObject FindProduct()
        {
            foreach (Assets.LanraRa.Utilities.Pulls.IPullableObject obss in jWorldSpaceCanvas.ReadyProudctsController.ItemContainer.CurrentItems)
            {
                ReadyProductItem item = (ReadyProductItem) obss;
                if (item != null && item.MapObjectView.MapObjectModel.MapObjectType == MapObjectintTypes.Mine)
                    return item.ButtonTapArea;
            }
            return null;
        }

        private MapObjectView FindMine()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Mine, 0);
        }
    }
}
