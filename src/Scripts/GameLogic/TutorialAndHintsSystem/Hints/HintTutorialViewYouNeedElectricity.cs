/*
 * Sets up a two-step hint for a building without electricity: first open the buildings shop
 * through the sector's buildings button, then start building one of the given types. When the shop
 * action activates, it centres the camera on the problem building and switches the shop to the
 * Energy tab. If the building already has energy by then, the step is completed at once. The build
 * action makes the same energy check when it activates. A click listener on the buttons hides the
 * arrow and the replic on the first press and then removes itself.
 */
using System;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;
using UnityEngine.UI;
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class HintTutorialViewYouNeedElectricity : HintTutorialView
    {
        /// <summary>
        /// Kept in a field so the click handler can unsubscribe from the same button it was added
        /// to.
        /// </summary>
        private Button _buildingsButton;
        public override HintType HintType => HintType.YouNeedElectricity;

        public override void OnHintStarted(IHint hint, Action<Boolean> onComplete)
        {
            if (hint.HintType != HintType)
            {
                return;
            }

            base.OnHintStarted(hint, onComplete);
            TutorialActionShowPanel actionOpenShop = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            actionOpenShop.TargetPanelType = typeof(BuildingsShopPanelView);
            _buildingsButton = GetBuildingsButton(hint);
            // The zoom constant is reused as all four veil offsets around the button.
            actionOpenShop.Init(_buildingsButton.gameObject, true, VeilParams.GetVeilParamWithOffsets(CameraZoomValue, CameraZoomValue, CameraZoomValue, CameraZoomValue));
            // Pointer colliders are off so the button under the highlight stays clickable.
            actionOpenShop.IsLookerCollidersActive = false;
            actionOpenShop.OnActivate += () =>
                                         {
                                             IMapObject activeMapObject = FindMapObjectByID(hint.TroubleBuildingID);
                                             if (activeMapObject != null)
                                             {
                                                 actionOpenShop.SetCamera(GetCorrectPosition(activeMapObject), CameraZoomValue);
                                                 // Energy may have come back between the start of the
                                                 // hint and activation. In that case the shop step
                                                 // completes at once instead of waiting for the
                                                 // player.
                                                 IBuildingWithElectricity buildingWithElectricity = activeMapObject as IBuildingWithElectricity;
                                                 if (buildingWithElectricity != null && buildingWithElectricity.IsEnabledEnergy)
                                                 {
                                                     actionOpenShop.DoCompleteAction();
                                                 }
                                             }

                                             // Runs even when the problem building was not found,
                                             // so the shop still opens on the Energy tab.
                                             BuildingsShopPanelView buildingsPanelView = UIManager.GetPanel<BuildingsShopPanelView>();
                                             buildingsPanelView.ActivateTab(BuildingsCategories.Energy);
                                         };
            // Acts once only, because OnOpenShopButtonClick removes itself on its first call.
            _buildingsButton.onClick.AddListener(OnOpenShopButtonClick);
            ActionsToDoList.Add(actionOpenShop);
            TutorialActionStartBuildBuilding buildingStartedAction = jInjectionBinder.GetInstance<TutorialActionStartBuildBuilding>();
            buildingStartedAction.InitExplicit(null, false, VeilParams.Default);
            buildingStartedAction.MapObjectTypesNeedToBuild.Add(new Id<IMapObjectType>(134));
            buildingStartedAction.MapObjectTypesNeedToBuild.Add(new Id<IMapObjectType>(62));
            // The same sector cast as the shop button, so the build step watches the sector the
            // hint belongs to.
            buildingStartedAction.SectorID = (BusinessSectorsTypes) hint.TargetSector.Value;
            buildingStartedAction.OnActivate += () =>
                                                {
                                                    IBuildingWithElectricity buildingWithElectricity = FindMapObjectByID(hint.TroubleBuildingID) as IBuildingWithElectricity;
                                                    // Completes the building step at once if the problem
                                                    // building already has energy when the step
                                                    // activates.
                                                    if (buildingWithElectricity != null && buildingWithElectricity.IsEnabledEnergy)
                                                    {
                                                        buildingStartedAction.DoCompleteAction();
                                                    }
                                                };
            ActionsToDoList.Add(buildingStartedAction);
            ActionCompletedCallback();
        }

        private void OnOpenShopButtonClick()
        {
            // Null check in case the handler fires before the button was assigned.
            if (_buildingsButton != null)
            {
                _buildingsButton.onClick.RemoveListener(OnOpenShopButtonClick);
            }
            jTutorialViewSharedControls.TutorialLookAtControllerOverlay.UpdateArrow(PointerMode.Invisible);
            jTutorialViewSharedControls.ReplicsController.HideReplic();
        }

        /// <summary>
        /// Maps the hint's sector to its buildings button. Sectors other than Town, Farm and
        /// HeavyIndustry fall back to the city button; for example, Farm returns
        /// FarmBuildingsButton.
        /// </summary>
        private Button GetBuildingsButton(IHint hint)
        {
            BusinessSectorsTypes businessSectorsType = (BusinessSectorsTypes) hint.TargetSector.Value;
            switch (businessSectorsType)
            {
                case BusinessSectorsTypes.Town:
                    return jTutorialViewSharedControls.CityBuildingsButton;
                case BusinessSectorsTypes.Farm:
                    return jTutorialViewSharedControls.FarmBuildingsButton;
                case BusinessSectorsTypes.HeavyIndustry:
                    return jTutorialViewSharedControls.IndustrialBuildingsButton;
                default:
                    return jTutorialViewSharedControls.CityBuildingsButton;
            }
        }
    }
}
