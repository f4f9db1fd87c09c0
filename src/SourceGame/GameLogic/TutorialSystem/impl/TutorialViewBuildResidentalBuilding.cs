/*
 * Runs the opening city step that builds the first residential building. It plays four replics
 * while the camera moves from the start city position to the residential building. It then guides
 * the player into the buildings shop, with the categories in _hideCategories hidden and
 * Residential as the target. Finally it queues the build actions for map object type 56 at tile
 * (10, 3).
 */
using System.Collections.Generic;
using System;
using AllaVex.Engine.UI.UIAnimations;
using Assets.LanraRa.UI.Core.Views;
using UnityEngine.UI;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers;
using strange.extensions.signal.impl;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.SharedViewComponents.UpgradeBuilding;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using Assets.Scripts.GameLogic.TutorialSystem.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.Generic;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;

namespace Assets.Scripts.GameLogic.TutorialSystem.impl
{
    public class TutorialViewBuildResidentalBuilding : TutorialView
    {
        /// <summary>
        /// Nine categories are hidden in the shop during this step; Residential is left out of the
        /// list because it is the category the player must open.
        /// </summary>
        readonly List<BuildingsCategories> _hideCategories = new List<BuildingsCategories> { BuildingsCategories.HQs, BuildingsCategories.Entertaiment, BuildingsCategories.Energy,
                                                                                  BuildingsCategories.Crops, BuildingsCategories.Animals, BuildingsCategories.Factories, BuildingsCategories.Stone,
                                                                                  BuildingsCategories.Metal, BuildingsCategories.Vehicle };

        public override void OnTutorialStepStarted(StepType stepType, Action onComplete)
        {
            if (stepType != StepType.BuildResidentalBuilding)
            {
                return;
            }

            base.OnTutorialStepStarted(stepType, onComplete);

            // Only the first replic passes extra timing values to SetCamera; later replics keep
            // the camera where it is or move it to the residential position.
            AddOnlyReplicAction("TUTORIAL_CITY_0", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt, true).SetCamera(TutorialViewSharedControls.StartCityCameraPos, 0.5f, 2f);
            AddOnlyReplicAction("TUTORIAL_CITY_1", ReplicCharacter.Girl, ReplicPosition.Right, CharacterExpression.Idle, true);
            AddOnlyReplicAction("TUTORIAL_CITY_2", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Cool, true);
            AddOnlyReplicAction("TUTORIAL_CITY_3", ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.Idle, true).SetCamera(TutorialViewSharedControls.ResidentialBuildingCameraPos);
            AddPressBuildingsShopAction(_hideCategories, BuildingsCategories.Residential, "TUTORIAL_CITY_4", ReplicCharacter.Girl, ReplicPosition.Left).SetCamera(TutorialViewSharedControls.ResidentialBuildingCameraPos);

            // Type 56 is built at tile (10, 3) with the residential camera;
            // TutorialViewBuildRoadForResidentalBuilding passes the same id to
            // AddBuildRoadForAction.
            AddBuildBuildingActions(56, new Vector2F(10, 3), TutorialViewSharedControls.ResidentialBuildingCameraPos, -1);

            ActionCompletedCallback();
        }
    }
}
