/*
 * Base class for soft tutorial views: each subclass names one SoftTutorialType, and every instance
 * hears every launch signal but ignores types other than its own. A launch passes only after the
 * main tutorial is completed, only if the player profile allows that type, and only while no other
 * soft tutorial holds the shared IsSomeTutorialNowWorking flag. The view then sets the flag,
 * optionally waits for all UI panels to close, and calls OnNeedToLaunchSoftTutorial, where
 * subclasses reset and refill ActionsToDoList. When every action is done, AllActionsCompletedCheck
 * clears the queue, calls HideAllElements, signals and reports completion, and releases the flag.
 */
using Assets.Scripts.GameLogic.TutorialSystem.api;
using Assets.Scripts.GameLogic.TutorialSystem.commands;
using Assets.Scripts.GameLogic.TutorialSystem.impl;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.StartApplicationSequence.Tutorial;
using AllaVex.GameLogic.PlayerProfile.Models.Api;

namespace Assets.Scripts.GameLogic.SoftTutorial
{
    /// <summary>
    /// База для views на обучение фишкам игры.
    /// </summary>
    public abstract class SoftTutorialView : TutorialViewBase
    {
        #region Constants

        /// <summary>
        /// Used by subclasses as the camera zoom and as all four veil offsets.
        /// </summary>
        public const float CameraZoomValue = 0.1f;

        /// <summary>
        /// Camera move speed that subclasses pass to SetCamera.
        /// </summary>
        public const float CameraSpeedValue = 5f;

        #endregion

        #region Abstract properties

        protected abstract SoftTutorialType SoftTutorialType { get; }

        #endregion

        #region Properties

        [Inject] public IPlayerProfile jPlayerProfile { get; set; }
        [Inject] public LanraRa.UtilitesEngine.CustomDebugging.Models.api.IDebug jDebug { get; set; }
        [Inject] public ISoftTutorial jSoftTutorial { get; set; }
        [Inject] public ITutorial jTutorial { get; set; }
        [Inject] public IUIManager jUIManager { get; set; } 
        [Inject] public SignalLaunchSoftTutorial jSignalLaunchSoftTutorial { get; set; }
        [Inject] public SignalSoftTutorialCompleted jSignalSoftTutorialCompleted { get; set; }
        [Inject] public SignalHintActionWasDo jSignalHintActionWasDo { get; set; }

        #endregion

        #region Public methods

        [PostConstruct]
        public void PostConstruct()
        {
            jSignalLaunchSoftTutorial.AddListener(LaunchSoftTutorialSignalCallback);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A signal for another type, or for a type the profile disallows, is ignored.
        /// </summary>
        private bool IsAllowToLaunch(SoftTutorialType softTutorialType)
            => softTutorialType == SoftTutorialType &&
               jPlayerProfile.IsAllowToLaunchSoftTutorial(softTutorialType);

        protected override void CancelTutorialView()
        {
            base.CancelTutorialView();
            // Releases the busy flag so later launches are not blocked; this path reports no
            // completion.
            jSoftTutorial.IsSomeTutorialNowWorking = false;
        }

        private void LaunchSoftTutorialSignalCallback(SoftTutorialType softTutorialType, bool waitForPanelsClose)
        {
            if (jTutorial.IsTutorialCompleted == false || IsAllowToLaunch(softTutorialType) == false)
            {
                return;
            }

            // Dispatched even when the launch is then refused because another soft tutorial is
            // running.
            jSignalHintActionWasDo.Dispatch();

            if (jSoftTutorial.IsSomeTutorialNowWorking == true)
            {
                return;
            }

            // Set before any deferral, so launches that arrive while panels are still open are
            // refused too.
            jSoftTutorial.IsSomeTutorialNowWorking = true;

            if (waitForPanelsClose && jUIManager.IsAllPanelsClosed == false)
            {
                // AddOnce runs the launch a single time, when the UI manager reports all panels
                // hidden.
                jUIManager.SignalOnAllPanelsHide.AddOnce(delegate { OnNeedToLaunchSoftTutorial(softTutorialType); });
            }
            else
            {
                OnNeedToLaunchSoftTutorial(softTutorialType);
            }
        }

        protected virtual void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
        {
            jDebug.Log($"Launched tutorial{softTutorialType} View:{GetType()}");
            BaseInit();
        }

        public override void ActionCompletedCallback()
        {
            // Ignores completions while the queue is empty, for example after
            // AllActionsCompletedCheck has cleared it.
            if (ActionsToDoList.Count == 0)
                return;

            base.ActionCompletedCallback();
        }

        protected override void AllActionsCompletedCheck()
        {
            // An empty queue means completion was already handled or nothing was launched, so the
            // signals below fire at most once per run.
            if (ActionsToDoList.Count == 0)
            {
                return;
            }

            if (IsAllActionsCompleted() == false)
            {
                return;
            }

            // Clearing first makes any further check return at the empty-list guard above.
            ActionsToDoList.Clear();

            HideAllElements();

            jSignalSoftTutorialCompleted.Dispatch(SoftTutorialType);
            jSoftTutorial.SoftTutorialCompleted(SoftTutorialType);
            jSoftTutorial.IsSomeTutorialNowWorking = false;
            jSignalHintActionWasDo.Dispatch();
        }

        protected override void BaseInit()
        {
            // -1 marks that no queued action has started yet.
            CurrentAction = -1;

            // Creates the list on the first launch and empties it on later ones, so each relaunch
            // starts from an empty queue.
            if (ActionsToDoList == null)
                ActionsToDoList = new System.Collections.Generic.List<TutorialAction>();

            if (ActionsToDoList.Count != 0)
                ActionsToDoList.Clear();
        }
        #endregion
    }
}
