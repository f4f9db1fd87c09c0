/*
 * Electricity soft tutorial that, when launched, queues five steps: focus the camera on an
 * unpowered building, point at the build-buildings button to open the shop, have the player pick a
 * sector toggle, show the electricity how-to, and close with a replic. The first step looks for an
 * unpowered building when it becomes active and cancels the whole tutorial if none remains. The
 * shop button and the toggles are shared or inspector-set controls, so the view attaches its own
 * listeners to them while the tutorial runs. SectorToggle pairs each business sector with its
 * toggle, so the toggle step can pick the one for the sector on screen.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.Engine.UI.Views.BuildingsShopPanel;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.EconomicSystem.Models.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameLogic.SoftTutorial
{
    /// <summary>
    /// Serializable, so the sector-to-toggle pairs can be filled in the Unity inspector.
    /// </summary>
    [Serializable]
    public class SectorToggle
    {
        public BusinessSectorsTypes BusinessSectorsType;
        public UnityEngine.UI.Toggle Toggle;
    }

    public class SoftTutorialViewElectricity : SoftTutorialView
    {
        #region Properties

        protected override SoftTutorialType SoftTutorialType => Scripts.GameLogic.SoftTutorial.SoftTutorialType.Electricity;

        #endregion

        #region Private variables

        /// <summary>
        /// Target of the how-to step; set in the inspector.
        /// </summary>
        [SerializeField] private Button _nextButton;

        /// <summary>
        /// Public, so Unity serializes it; the toggle step takes the entry whose sector matches the
        /// current map's sector id.
        /// </summary>
        public List<SectorToggle> _sectorToggles;
        
        #endregion

        protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
        {
            base.OnNeedToLaunchSoftTutorial(softTutorialType);

            var actionBrrrMessage = jInjectionBinder.GetInstance<TutorialActionMessage>();
            actionBrrrMessage.Init(
                ActionCompletedCallback,
                TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                null,
                true,
                this);
            // Runs when the step becomes active rather than when it is queued, so the building is
            // searched for at that moment; if power was restored in the meantime, the tutorial is
            // cancelled and the busy flag released.
            actionBrrrMessage.OnActivate = delegate
            {
                var buildingWithoutElectricity = GetBuildingWithoutElectricity();

                if (buildingWithoutElectricity == null)
                {
                    CancelTutorialView();
                    return;
                }

                // The camera aims at MapPosition plus Dimensions; for example, a building at (10,
                // 4) with dimensions (2, 2) gives (12, 6).
                actionBrrrMessage.SetCamera(
                    buildingWithoutElectricity.MapObjectModel.MapPosition +
                    buildingWithoutElectricity.MapObjectModel.Dimensions, CameraZoomValue, CameraSpeedValue);
            };

            actionBrrrMessage.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_ELECTRICITY_NEED1"),
                ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt, false);
            ActionsToDoList.Add(actionBrrrMessage);

            var actionOpenShop = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            // The step waits for the buildings shop panel and highlights the build-buildings
            // button, using CameraZoomValue (0.1) for each of the four veil offsets.
            actionOpenShop.TargetPanelType = typeof(BuildingsShopPanelView);
            actionOpenShop.Init(
                ActionCompletedCallback,
                TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                TutorialViewSharedControls.BuildBuildingsButton.gameObject,
                true,
                this,
                VeilParams.GetVeilParamWithOffsets(CameraZoomValue, CameraZoomValue, CameraZoomValue,
                    CameraZoomValue));
            actionOpenShop.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_ELECTRICITY_NEED2"),
                ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt, false);

            // Added on every launch and removed by OnOpenShopButtonClick at the first click, so it
            // acts once per run.
            TutorialViewSharedControls.BuildBuildingsButton.onClick.AddListener(OnOpenShopButtonClick);

            ActionsToDoList.Add(actionOpenShop);

            var actionPressElectricity = jInjectionBinder.GetInstance<TutorialActionPressButton>();
            // The target is the toggle whose sector matches the sector id of the current city map.
            actionPressElectricity.Init(
                ActionCompletedCallback,
                TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                _sectorToggles.Find(sectorToggle => (int) sectorToggle.BusinessSectorsType == jGameManager.CurrentCityMap.BusinessSectorId.Value).Toggle.gameObject,
                true,
                this,
                new VeilParams
                {
                    arrowMode = EArrowMode.TopLeft
                });

            // Listeners go on every sector toggle, so switching to any sector completes the step;
            // the IsCompleted check keeps repeated value changes from completing it twice.
            actionPressElectricity.OnActivate = delegate
            {
                foreach (SectorToggle creativeSectorToggle in _sectorToggles)
                {
                    creativeSectorToggle.Toggle.onValueChanged.AddListener(delegate
                    {
                        if (!actionPressElectricity.IsCompleted)
                        {
                            actionPressElectricity.DoCompleteAction(false);
                        }
                    });
                }
            };


            ActionsToDoList.Add(actionPressElectricity);

            var actionHowToShowed = jInjectionBinder.GetInstance<TutorialActionHowToShowed>();
            actionHowToShowed.Init(
                ActionCompletedCallback,
                TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                _nextButton.gameObject,
                true,
                this,
                new VeilParams
                {
                    arrowMode = EArrowMode.Invisible
                });
            // The electricity how-to opens when this step becomes active, and the step is tied to
            // _nextButton.
            actionHowToShowed.OnActivate = delegate
            {
                TutorialViewSharedControls.HowToController.ShowHowToElectricity();
            };


            ActionsToDoList.Add(actionHowToShowed);

            var actionBrrrAgain = jInjectionBinder.GetInstance<TutorialActionMessage>();
            actionBrrrAgain.Init(ActionCompletedCallback,
                TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                null,
                false,
                this,
                new VeilParams
                {
                    arrowMode = EArrowMode.Invisible
                });
            actionBrrrAgain.SetReplic(
                Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_ELECTRICITY_NEED3"),
                ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt, false);
            ActionsToDoList.Add(actionBrrrAgain);
            
            // Starts the queue only after all five steps are in place, since
            // ActionCompletedCallback ignores an empty list.
            ActionCompletedCallback();
        }

        /// <summary>
        /// Returns the first view in the current city map view whose model implements
        /// IBuildingWithElectricity with energy disabled, or null when none does.
        /// </summary>
        private MapObjectView GetBuildingWithoutElectricity()
        {
            foreach (var building in jGameManager.CurrentCityMapView.Objects)
            {
                var person = building.MapObjectModel as IBuildingWithElectricity;

                if (person != null && person.IsEnabledEnergy == false)
                {
                    return building;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs once the shop opens: unsubscribes itself, makes the overlay arrow invisible and
        /// hides the current replic.
        /// </summary>
        private void OnOpenShopButtonClick()
        {
            TutorialViewSharedControls.BuildBuildingsButton.onClick.RemoveListener(OnOpenShopButtonClick);

            TutorialViewSharedControls.TutorialLookAtControllerOverlay.UpdateArrow(EArrowMode.Invisible);

            TutorialViewSharedControls.ReplicsController.HideReplic();
        }
    }
}
