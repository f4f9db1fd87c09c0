/*
 * Runs the taxes soft tutorial. On launch it queues four actions: an intro line, a step that waits
 * for the player to collect taxes, and two closing lines. It then fires the completion callback
 * once the queue is built. The collect step ends only when the city's TaxesCollected signal fires.
 * It finds the city hall through the injected user city, both for the camera target and, through
 * the game manager's map view, for the object the tutorial highlights.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Views.PanelViews.PopUp;
using Assets.Scripts.GameLogic.BuildingSystem.City.Models;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.City.Models;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.UserSettings.PlayerProfile.Models;
using UnityEngine;

namespace Assets.Scripts.GameLogic.SoftTutorial
{
    public class SoftTutorialViewTaxes : SoftTutorialView
    {
        /// <summary>
        /// Source of the city hall model and of the taxes-collected signal that ends the collect
        /// step.
        /// </summary>
        [Inject]
        public IUserCity jUserCity { get; set; }

        protected override SoftTutorialType SoftTutorialType { get { return SoftTutorialType.Taxes; } }

        protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
        {
            base.OnNeedToLaunchSoftTutorial(softTutorialType);

            // Each message step uses the overlay look-at controller, an invisible arrow and no
            // target object, so it only shows the character's line.
            var messageGet1 = jInjectionBinder.GetInstance<TutorialActionMessage>();
            messageGet1.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, null, false, this, new VeilParams { arrowMode = EArrowMode.Invisible }, null);
            messageGet1.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_TAX_GET1"), ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt);
            ActionsToDoList.Add(messageGet1);

            var actionCollectTaxes = jInjectionBinder.GetInstance<TutorialActionShowPanel>();
            // Unlike the messages, this step uses the world-space look-at controller. Its
            // highlight target comes from FindCityHallAttention, which is passed as a delegate and
            // not resolved here.
            actionCollectTaxes.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerWorldSpace, null, true, this, VeilParams.Default, FindCityHallAttention);
            actionCollectTaxes.IsBlockOtherObjects = true;
            actionCollectTaxes.TargetObjectType = MapObjectintTypes.CityHall;
            actionCollectTaxes.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_TAX_GET2"), ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt);

            actionCollectTaxes.OnActivate = () =>
            {
                // The subscription is made with AddOnce inside OnActivate, so the listener exists
                // only once this step is active and is dropped after the first tax collection. The
                // signal's argument is ignored.
                jUserCity.CityTaxes.TaxesCollected.AddOnce((someUnnecessaryParametar) =>
                {
                    actionCollectTaxes.DoCompleteAction();
                });

                IMapObject cityHall = FindCityHall();
                //focus on city hall
                if (cityHall != null)
                {
                    // The camera aims at MapPosition plus Dimensions, not the raw position. If no
                    // city hall is found the camera stays put, but the step still waits for taxes.
                    actionCollectTaxes.SetCamera(cityHall.MapPosition + cityHall.Dimensions, CameraZoomValue, 5f);
                }
            };

            ActionsToDoList.Add(actionCollectTaxes);

            var messageGet3 = jInjectionBinder.GetInstance<TutorialActionMessage>();
            messageGet3.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, null, false, this, new VeilParams { arrowMode = EArrowMode.Invisible }, null);
            messageGet3.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_TAX_GET3"), ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt);
            ActionsToDoList.Add(messageGet3);

            var messageGet4 = jInjectionBinder.GetInstance<TutorialActionMessage>();
            messageGet4.Init(ActionCompletedCallback, TutorialViewSharedControls.TutorialLookAtControllerOverlay, null, false, this, new VeilParams { arrowMode = EArrowMode.Invisible }, null);
            messageGet4.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_TAX_GET4"), ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt);
            ActionsToDoList.Add(messageGet4);


            // This is the same callback every queued action receives on completion; it is invoked
            // once here, after the list is fully built.
            ActionCompletedCallback();
        }
        private GameObject FindCityHallAttention()
        {
            // Looks up the map view whose id matches the city hall model and returns its attention
            // object as the highlight target.
            var cityHallView = jGameManager.CurrentCityMapView.GetMapObjectById(FindCityHall().MapID);
            return cityHallView.GetAttentionGameObject();
        }
        protected IMapObject FindCityHall()
        {
            return jUserCity.GetMapObjectInCityByType(MapObjectintTypes.CityHall, 1);
        }
    }
}
