/*
 * Walks the player through buying and placing the sector's quest building from the buildings shop.
 * A fixed list of shop categories to hide is extended by one sector-dependent entry. That list is
 * passed to the shop press action along with a target category. A build action then receives a
 * building id, a position and the camera position for the sector: the shared bakery position for
 * farm, the factory position for industrial.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.ShipmentPlatform;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using AllaVex.Engine.UI.Extensions.QuestPanel;
using AllaVex.Engine.UI.Views.ShipmentPlatform;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Shipment;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Warehouses;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.CornUtilities;
using AllaVex.GameLogic.Quests.QuestsCustomProgress;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
    public class TutorialViewQuestBuilding : TutorialView
    {
        /// <summary>
        /// Categories hidden in the shop during this step. Because this is an instance list, the
        /// entry added in OnTutorialStepStarted stays in it afterwards.
        /// </summary>
        private readonly List<BuildingsCategories> _hideCategories = new List<BuildingsCategories>
                                                                     {
                                                                         BuildingsCategories.HQs,
                                                                         BuildingsCategories.Residential,
                                                                         BuildingsCategories.Energy,
                                                                         BuildingsCategories.Entertaiment,
                                                                         BuildingsCategories.Crops,
                                                                         BuildingsCategories.Animals,
                                                                         BuildingsCategories.Stone,
                                                                         BuildingsCategories.Vehicle
                                                                     };

    /// <summary>
    /// Like the other steps, it returns early for anything but the farm or industrial
    /// quest-building step.
    /// </summary>
    public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.Industrial_QuestBuilding && stepType != StepType.Farm_QuestBuilding) return;
            base.OnTutorialStepStarted(stepType, onComplete);

            var isIndustrial = (stepType == StepType.Industrial_QuestBuilding);
            // The farm step adds Crops and the industrial step adds Vehicle.
            _hideCategories.Add(!isIndustrial ? BuildingsCategories.Crops : BuildingsCategories.Vehicle);

            AddWaitForTargetSectorIfNeedActions(!isIndustrial ? FarmBusinesSectorID : HeavyBusinesSectorID, true);

            // The target category is the opposite pairing: farm targets Vehicle and industrial
            // targets Crops. The empty string is passed as the third argument. The camera is set
            // on the shop action that the call returns.
            AddPressBuildingsShopAction(_hideCategories, !isIndustrial
                                                             ? BuildingsCategories.Vehicle
                                                             : BuildingsCategories.Crops, string.Empty).SetCamera(!isIndustrial
                                                                                                                      ? TutorialViewSharedControls.BakeryCameraPos
                                                                                                                      : TutorialViewSharedControls.FactoryCameraPos, .1f, 2.5f);

            // Farm passes 116 and industrial passes 97. The position evaluates to (8, 7) for farm
            // and (8, 6) for industrial, because the x branch is 8 either way. Both sectors pass
            // -1 as the last argument.
            AddBuildBuildingActions(!isIndustrial ? 116 : 97, 
                new Vector2F( !isIndustrial?8f:8f, !isIndustrial? 7f :6)
                                    , !isIndustrial? TutorialViewSharedControls.BakeryCameraPos
                                    : TutorialViewSharedControls.FactoryCameraPos,-1 );

            ActionCompletedCallback();
        }
    }
}
