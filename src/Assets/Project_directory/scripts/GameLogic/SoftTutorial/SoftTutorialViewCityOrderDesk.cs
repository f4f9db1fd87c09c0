/*
 * Defines three soft tutorial views for the city order desk, all built the same way. When
 * SoftTutorialView accepts a launch, each view refills its action queue with localized replics and
 * then calls ActionCompletedCallback to set the queue going. Every replic is spoken by the girl
 * character on the left with an invisible arrow. The desk view queues four replics (keys
 * ORDERDESK1 to ORDERDESK4), the reward view queues one (ORDERDESK6) and the sent-order view
 * queues one (ORDERDESK5). Each action gets ActionCompletedCallback as its completion callback, so
 * a finished replic reports back to its view. The desk view can also look up the order desk map
 * object and its scene GameObject.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.SoftTutorial;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace Assets.Scripts.GameLogic.SoftTutorial
{
    /// <summary>
    /// Soft tutorial for the city order desk itself, tied to SoftTutorialType.CityOrderDesk, so the
    /// type check in SoftTutorialView lets only launches of that type through.
    /// </summary>
    public class SoftTutorialViewCityOrderDesk : SoftTutorialView
    {
        protected override SoftTutorialType SoftTutorialType
            => Scripts.GameLogic.SoftTutorial.SoftTutorialType.CityOrderDesk;

        /// <summary>
        /// User city model, queried by FindCityOrderDesk.
        /// </summary>
        [Inject] public IUserCity jUserCity { get; set; }

        protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
        {
            // The base call runs BaseInit, which resets CurrentAction to -1 and empties
            // ActionsToDoList; it must come before the Add calls below, or the new replics would
            // be cleared.
            base.OnNeedToLaunchSoftTutorial(softTutorialType);

            var orderDeskReplic = jInjectionBinder.GetInstance<TutorialActionMessage>();
            orderDeskReplic.Init(
                ActionCompletedCallback,
                TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                null,
                false,
                this,
                new VeilParams {arrowMode = EArrowMode.Invisible});
            orderDeskReplic.SetReplic(
                Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_ORDERDESK1"), ReplicCharacter.Girl,
                ReplicPosition.Left, CharacterExpression.LookAt, false);
            ActionsToDoList.Add(orderDeskReplic);

            // The four replics differ only in their localization key, and the order of the Add
            // calls sets their order in the list.
            var orderDeskReplic2 = jInjectionBinder.GetInstance<TutorialActionMessage>();
            orderDeskReplic2.Init(
                ActionCompletedCallback,
                TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                null,
                false,
                this,
                new VeilParams
                {
                    arrowMode = EArrowMode.Invisible
                });
            orderDeskReplic2.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_ORDERDESK2"),
                ReplicCharacter.Girl, ReplicPosition.Left, CharacterExpression.LookAt, false);
            ActionsToDoList.Add(orderDeskReplic2);

            var orderDeskReplic3 = jInjectionBinder.GetInstance<TutorialActionMessage>();
            orderDeskReplic3.Init(
                ActionCompletedCallback,
                TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                null,
                false,
                this,
                new VeilParams
                {
                    arrowMode = EArrowMode.Invisible
                });
            orderDeskReplic3.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_ORDERDESK3"),
                ReplicCharacter.Girl,
                ReplicPosition.Left, CharacterExpression.LookAt, false);
            ActionsToDoList.Add(orderDeskReplic3);

            var orderDeskReplic4 = jInjectionBinder.GetInstance<TutorialActionMessage>();
            orderDeskReplic4.Init(
                ActionCompletedCallback,
                TutorialViewSharedControls.TutorialLookAtControllerOverlay,
                null,
                false,
                this,
                new VeilParams
                {
                    arrowMode = EArrowMode.Invisible
                });
            orderDeskReplic4.SetReplic(Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_ORDERDESK4"),
                ReplicCharacter.Girl,
                ReplicPosition.Left, CharacterExpression.LookAt, false);
            ActionsToDoList.Add(orderDeskReplic4);
            
            // Called only after the list is filled, because
            // SoftTutorialView.ActionCompletedCallback ignores calls while ActionsToDoList is
            // empty; with CurrentAction at -1, this call starts the sequence.
            ActionCompletedCallback();
        }

        /// <summary>
        /// Looks up the city's order desk map object by type, using business sector id 1.
        /// </summary>
        protected IMapObject FindCityOrderDesk()
        {
            return jUserCity.GetMapObjectInCityByType(MapObjectintTypes.CityOrderDesk, (Id<IBusinessSector>) 1L);
        }

        /// <summary>
        /// Resolves the desk's scene GameObject by passing the desk's MapID to the current city map
        /// view.
        /// </summary>
        private UnityEngine.GameObject FindCityOrderDeskGameObject()
        {
            return jGameManager.CurrentCityMapView.GetMapObjectById(FindCityOrderDesk().MapID).gameObject;
        }
    }
}

/// <summary>
/// Single-replic soft tutorial for SoftTutorialType.CityOrderDeskRewardArrived, with the same
/// launch pattern as the desk view: base init, queue, then start.
/// </summary>
public class SoftTutorialViewCityOrderDeskRewardArrived : SoftTutorialView
{
    protected override SoftTutorialType SoftTutorialType
        => Assets.Scripts.GameLogic.SoftTutorial.SoftTutorialType.CityOrderDeskRewardArrived;

    protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
    {
        base.OnNeedToLaunchSoftTutorial(softTutorialType);

        var orderDeskReplic = jInjectionBinder.GetInstance<TutorialActionMessage>();
        orderDeskReplic.Init(
            ActionCompletedCallback,
            TutorialViewSharedControls.TutorialLookAtControllerOverlay,
            null,
            false,
            this,
            new VeilParams {arrowMode = EArrowMode.Invisible});
        orderDeskReplic.SetReplic(
            Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_ORDERDESK6"), ReplicCharacter.Girl,
            ReplicPosition.Left, CharacterExpression.LookAt, false);
        ActionsToDoList.Add(orderDeskReplic);

        ActionCompletedCallback();
    }
}

/// <summary>
/// Single-replic soft tutorial for SoftTutorialType.CityOrderSended, built the same way with the
/// ORDERDESK5 text.
/// </summary>
public class SoftTutorialViewCityOrderSended : SoftTutorialView
{
    protected override SoftTutorialType SoftTutorialType
        => Assets.Scripts.GameLogic.SoftTutorial.SoftTutorialType.CityOrderSended;

    protected override void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
    {
        base.OnNeedToLaunchSoftTutorial(softTutorialType);

        var orderDeskReplic = jInjectionBinder.GetInstance<TutorialActionMessage>();
        orderDeskReplic.Init(
            ActionCompletedCallback,
            TutorialViewSharedControls.TutorialLookAtControllerOverlay,
            null,
            false,
            this,
            new VeilParams { arrowMode = EArrowMode.Invisible });
        orderDeskReplic.SetReplic(
            Singleton<LocalizationMLS>.Instance.GetText("SOFT_TUTORIAL_ORDERDESK5"), ReplicCharacter.Girl,
            ReplicPosition.Left, CharacterExpression.LookAt, false);
        ActionsToDoList.Add(orderDeskReplic);

        ActionCompletedCallback();
    }
}
