/*
 * Base for views that guide the player through one hint type named by a subclass's HintType. The
 * launch, restart and turn-off signals reach each subscribed instance, and each one ignores hints
 * of other types. On launch, the view calls BaseInit, stores the hint and completion callback, and
 * queues a wait-for-go-to action first, so overriding OnHintStarted and calling base appends later
 * steps after it. The callback receives false when every action finishes and true when the hint is
 * turned off.
 */
using System;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public abstract class HintTutorialView : TutorialViewBase
    {
        [Inject] public IHintsSystem jHintsSystem { get; set; }
        [Inject] public SignalLaunchHint jSignalLaunchHint { get; set; }
        [Inject] public SignalOnNeedToRestartHint jSignalOnNeedToRestartHint { get; set; }
        [Inject] public SignalTurnOffHint jSignalTurnOffHint { get; set; }
        public abstract HintType HintType { get; }

        /// <summary>
        /// Protected so subclasses can reach the go-to wait that OnHintStarted queues first.
        /// </summary>
        protected TutorialActionWaitForGoToSignal ActionPressGoto;
        private Action<bool> _onComplete;

        private IHint _hintModel;

        public const float CameraZoomValue = 0.1f;
        public const float CameraSpeedValue = 5f;

        [PostConstruct]
        public void PostConstruct()
        {
            jSignalLaunchHint.RemoveListener(OnHintStarted);
            jSignalLaunchHint.AddListener(OnHintStarted);
            jSignalOnNeedToRestartHint.RemoveListener(RestartHint);
            jSignalOnNeedToRestartHint.AddListener(RestartHint);
            jSignalTurnOffHint.RemoveListener(TurnOffHint);
            jSignalTurnOffHint.AddListener(TurnOffHint);
        }
        /// <summary>
        /// Relaunches only if the running hint is this view's type and CurrentAction is above zero.
        /// It goes through the launch signal, so HintPanelView and other listeners reset as well.
        /// </summary>
        void RestartHint()
        {
            if (jHintsSystem.IsSomeHintNowWorking && jHintsSystem.CurrentHint.HintType == HintType && CurrentAction > 0)
            {
                jSignalLaunchHint.Dispatch(_hintModel, _onComplete);
            }
        }

        /// <summary>
        /// Force-completes every unfinished action with DoCompleteAction(true), hides the view and
        /// reports true, which distinguishes this from normal completion.
        /// </summary>
        public void TurnOffHint(IHint hint)
        {
            if (hint.HintType != HintType)
            {
                return;
            }

            if (ActionsToDoList == null)
            {
                return;
            }

            foreach (TutorialAction tutorialAction in ActionsToDoList)
            {
                if (!tutorialAction.IsCompleted)
                {
                    tutorialAction.DoCompleteAction(true);
                }
            }

            HideAllElements();
            _onComplete(true);
        }

        /// <summary>
        /// BaseInit runs before the go-to action is added.
        /// </summary>
        public virtual void OnHintStarted(IHint hint, Action<bool> onComplete)
        {
            if (hint.HintType != HintType)
            {
                return;
            }

            BaseInit();

            _onComplete = onComplete;
            _hintModel = hint;
            jDebug.Log($"HintTutorialView: {GetType()} hint started");
            ActionPressGoto = jInjectionBinder.GetInstance<TutorialActionWaitForGoToSignal>();
            ActionPressGoto.InitExplicit(null, false, VeilParams.Default);
            ActionsToDoList.Add(ActionPressGoto);
        }

        /// <summary>
        /// Offsets the object's map position and dimensions by the world x and z of its sector's
        /// map view; for example, position (10,4) with dimensions (2,2) on a map view at x 100, z
        /// 50 gives (112,56).
        /// </summary>
        public Vector2F GetCorrectPosition(IMapObject mapObject)
        {
            var cityMapView = jGameManager.GetMapView(mapObject.SectorId);

            return mapObject.MapPosition + mapObject.Dimensions + new Vector2F(cityMapView.transform.position.x, cityMapView.transform.position.z);
        }

        /// <summary>
        /// Replays the start with the saved hint and callback, which runs BaseInit again and queues
        /// a new go-to wait.
        /// </summary>
        public void ResetView()
        {
            OnHintStarted(_hintModel, _onComplete);
        }

        /// <summary>
        /// Once all actions are done, hides the view and reports false, in contrast with
        /// TurnOffHint's true.
        /// </summary>
        protected override void AllActionsCompletedCheck()
        {
            if (IsAllActionsCompleted())
            {
                HideAllElements();
                _onComplete(false);
            }
        }

        protected IMapObject FindMapObjectByID(Id<IMapObject> mapObjectID)
        {
            return jGameManager.CurrentUserCity.GetMapObjectInCityByID(mapObjectID);
        }
    }
}
