/*
 * Runs the tutorial step in which the player collects the factory's ready product from the
 * world-space overlay. One ship-product action is added, aimed at the first heavy-industry factory
 * view. The camera is on that factory, swiping is locked, building colliders are disabled and HUD
 * controls are off until the action completes. Unlike the iron step, it sets no replica.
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
    public class HardTutorialViewCollectMetalbar : HardTutorialView
    {
        public HardTutorialViewCollectMetalbar()
        {
        }

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.CollectMetalbar)
                return;

            base.OnTutorialStepStarted(stepType, onComplete);

            MapObjectView mapObjectView = FindFactory();
            HudView hudView = UIManager.GetPanel<HudView>();
            
            TutorialActionShipProductFromFactory shipProduct = jInjectionBinder.GetInstance<TutorialActionShipProductFromFactory>();
            // Init gets the FindProduct lookup itself rather than its result, so finding the tap
            // area is left to the action.
            shipProduct.Init(FindProduct);
            shipProduct.SetCamera(GetProperPositionForBuilding(mapObjectView.MapObjectModel), 0f, 2f);
            shipProduct.IsLookerCollidersActive = false;
            shipProduct.IsNeedToLockSwipe = true;
            shipProduct.NeedDisableBuildingsColliders = true;
            // HUD controls are locked from activation to completion, the same pattern as the iron
            // collection step.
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
        /// Returns the tap area of the first overlay item whose map object is a Factory, or null
        /// when none is shown. Any factory's product matches, not only the view that FindFactory
        /// returns.
        /// </summary>
        private GameObject FindProduct()
        {
            foreach (Assets.LanraRa.Utilities.Pulls.IPullableObject obss in jWorldSpaceCanvas.ReadyProudctsController.ItemContainer.CurrentItems)
            {
                ReadyProductItem item = (ReadyProductItem) obss;
                if (item != null && item.MapObjectView.MapObjectModel.MapObjectType == MapObjectintTypes.Factory)
                    return item.ButtonTapArea;
            }

            return null;
        }

        private MapObjectView FindFactory()
        {
            return FindMapObjectViewOnMapByType(BusinessSectorsTypes.HeavyIndustry, MapObjectintTypes.Factory, 0);
        }
    }
}
