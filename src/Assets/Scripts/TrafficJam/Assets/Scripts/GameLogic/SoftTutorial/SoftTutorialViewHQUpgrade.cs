/*
 * Builds the headquarters-upgrade soft tutorial as three queued steps. The first is a message with
 * the camera moved to the headquarters. The second waits for the HQsView panel, reached from the
 * headquarters map object. The third is a closing message. The headquarters is looked up from the
 * injected city model through FindHQ each time it is needed. FindHQGameObject turns that model
 * object into its map view object for the panel step. All steps share ActionCompletedCallback, and
 * one direct call to it follows the last Add.
 */
namespace Assets.Scripts.GameLogic.SoftTutorial
{
    using System;
    using System.Runtime.CompilerServices;
    using Assets.Scripts.Engine.UI.Views;
    using Assets.Scripts.GameLogic.TutorialSystem.impl;
    using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
    using UnityEngine;
    using UnityEngine.UI;

    public class SoftTutorialViewHQUpgrade : SoftTutorialView
    {
        [SerializeField]
        private Button _pressUpgradeButton;

        [Inject]
        public IUserCity jUserCity { get; set; }

        protected override SoftTutorialType SoftTutorialType
        {
            get
            {
                return SoftTutorialType.HQUpgrade;
            }
        }

        protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
        {
            base.OnNeedToLaunchSoftTutorial(softTutorialType);
            // Message step with no target and the arrow hidden.
            TutorialActionMessage item = (TutorialActionMessage)base.jInjectionBinder.GetInstance<TutorialActionMessage>();
            TutorialActionMessage actionYouHaveEnoughUpgradeResources = item;
            VeilParams veilParams = new VeilParams();
            veilParams.arrowMode = EArrowMode.Invisible;
            actionYouHaveEnoughUpgradeResources.Init(new System.Action(ActionCompletedCallback), this.TutorialViewSharedControls.TutorialLookAtControllerOverlay, null, false, this, veilParams, null);
            actionYouHaveEnoughUpgradeResources.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_HQUPGRADE1", false), ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt, false);
            // The headquarters is looked up at activation, so the camera aims at its current
            // place; a null result leaves the camera alone. The aim point is MapPosition plus
            // Dimensions; for example, position (10, 4) with dimensions (2, 2) gives (12, 6).
            actionYouHaveEnoughUpgradeResources.OnActivate = delegate {
                IMapObject headQuarter = this.FindHQ();
                if (headQuarter != null)
                {
                    actionYouHaveEnoughUpgradeResources.SetCamera(headQuarter.MapPosition + headQuarter.Dimensions, base.CameraZoomValue, 5f);
                }
            };
            base.ActionsToDoList.Add(actionYouHaveEnoughUpgradeResources);
            // Uses TutorialLookAtMapObject instead of the overlay used by the two message steps.
            TutorialActionShowPanel actionLetsCheckHQ = base.jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            VeilParams params2 = new VeilParams();
            params2.arrowMode = EArrowMode.Invisible;
            // FindHQGameObject is passed as a delegate, so the target object is resolved when the
            // step asks for it, not while the queue is built.
            actionLetsCheckHQ.Init(new System.Action(ActionCompletedCallback), this.TutorialViewSharedControls.TutorialLookAtMapObject, null, true, this, params2, new Func<GameObject>(this.FindHQGameObject));
            // Ties the step to the HQsView panel and to headquarters map objects, and sets
            // IsBlockOtherObjects to true.
            actionLetsCheckHQ.TargetPanelType = typeof(HQsView);
            actionLetsCheckHQ.IsBlockOtherObjects = true;
            actionLetsCheckHQ.TargetObjectType = MapObjectintTypes.HeadQuarter;
            actionLetsCheckHQ.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_HQUPGRADE2", false), ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt, false);
            // Moves the camera the same way as the first step, with the same null check.
            actionLetsCheckHQ.OnActivate = delegate {
                IMapObject headQuarter = this.FindHQ();
                if (headQuarter != null)
                {
                    actionLetsCheckHQ.SetCamera(headQuarter.MapPosition + headQuarter.Dimensions, base.CameraZoomValue, 5f);
                }
            };
            base.ActionsToDoList.Add(actionLetsCheckHQ);
            // Closing message. It has no target and no camera move.
            item = (TutorialActionMessage)base.jInjectionBinder.GetInstance<TutorialActionMessage>();
            TutorialActionMessage actionPressUpgradeButton = item;
            VeilParams params3 = new VeilParams();
            params3.arrowMode = EArrowMode.Invisible;
            actionPressUpgradeButton.Init(new System.Action(ActionCompletedCallback), this.TutorialViewSharedControls.TutorialLookAtControllerOverlay, null, false, this, params3, null);
            actionPressUpgradeButton.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_HQUPGRADE3", false), ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt, false);
            base.ActionsToDoList.Add(actionPressUpgradeButton);
            // Runs only after all three steps are in ActionsToDoList.
            base.ActionCompletedCallback();
        }

        /// <summary>
        /// Goes from the city model to the current city map view by MapID and returns that view's
        /// game object.
        /// </summary>
        private GameObject FindHQGameObject()
        {
            return base.jGameManager.CurrentCityMapView.GetMapObjectById(this.FindHQ().MapID).gameObject;
        }

        /// <summary>
        /// Asks the injected city for a headquarters map object, passing 1L as the second argument.
        /// The OnActivate handlers treat a null result as no headquarters and skip the camera move.
        /// </summary>
        protected IMapObject FindHQ()
        {
            return this.jUserCity.GetMapObjectInCityByType(MapObjectintTypes.HeadQuarter, 1L);
        }
    }
}
