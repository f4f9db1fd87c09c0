/*
 * Base for views that each run one soft tutorial. Every instance listens to
 * SignalLaunchSoftTutorial but reacts only to its own SoftTutorialType, and only after the hard
 * tutorial is done and the profile allows it. It then takes the shared IsSomeTutorialNowWorking
 * flag, may wait for panels to close, and calls OnNeedToLaunchSoftTutorial, which subclasses
 * extend to fill ActionsToDoList. When every action is complete it clears its state, releases the
 * flag, reports through ISoftTutorial and dispatches the completion signal. Progress is kept in
 * game prefs under keys built from the tutorial type.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.Settings.GamePrefs;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial
{
    public abstract class SoftTutorialView : TutorialViewBase
    {
        [Inject] public IGamePrefs                         jGamePrefs                 { get; set; }
        [Inject] public IBuildSettings                     BuildSettings              { get; set; }
        [Inject] public IConstructionController            jConstructionController    { get; set; }
        [Inject] public ISoftTutorial                      jSoftTutorial              { get; set; }
        [Inject] public IUIManager                         jUIManager                 { get; set; }
        [Inject] public SignalLaunchSoftTutorial           jSignalLaunchSoftTutorial  { get; set; }
        [Inject] public SignalSoftTutorialCompleted        jSignalSoftTutorialCompleted   { get; set; }
        [Inject] public SignalActionWasDo                  jSignalActionWasDo         { get; set; }
        [Inject] public SignalOnRoadControlsSetVisible     jSignalOnRoadControlsSetVisible { get; set; }
        

        protected abstract SoftTutorialType SoftTutorialType { get; }
        public const       Single           CameraZoomValue  = 0.1f;
        public const       Single           CameraSpeedValue = 5;

        [PostConstruct]
        public void PostConstruct()
        {
            jSignalLaunchSoftTutorial.AddListener(LaunchSoftTutorialSignalCallback);
        }

        [ContextMenu("Reset Steps")]
        public void ResetSteps()
        {
            SaveStep(0);
        }

        protected Int32 CurrentSoftTutorialStep
        {
            // Read from prefs each time under a per-type key, for example
            // "SoftTutorialStep.Casino".
            get { return jGamePrefs.GetInt(SoftTutroialStepKey); }
        }

        /// <summary>
        /// Save is called after each write here, while TrackCompletedActionsPart only sets the
        /// value.
        /// </summary>
        protected void SaveStep(Int32 step)
        {
            jGamePrefs.SetInt(SoftTutroialStepKey, step);
            jGamePrefs.Save();
        }

        private String SoftTutroialStepKey => String.Concat("SoftTutorialStep.", SoftTutorialType);

        /// <summary>
        /// Also requires the type to match this view, so each view handles only its own tutorial.
        /// </summary>
        private Boolean IsAllowToLaunch(SoftTutorialType softTutorialType) => jHardTutorial.IsTutorialCompleted && softTutorialType == SoftTutorialType && jPlayerProfile.IsAllowToLaunchSoftTutorial(softTutorialType);

        public override void CancelTutorialView()
        {
            jSoftTutorial.IsSomeTutorialNowWorking = false;
            base.CancelTutorialView();
        }

        private void LaunchSoftTutorialSignalCallback(SoftTutorialType softTutorialType, Boolean waitForPanelsClose)
        {
            if (!jHardTutorial.IsTutorialCompleted || !IsAllowToLaunch(softTutorialType))
            {
                return;
            }

            // Only one soft tutorial runs at a time. A request that arrives while one is running
            // is dropped, not queued.
            if (jSoftTutorial.IsSomeTutorialNowWorking)
            {
                return;
            }

            jSoftTutorial.IsSomeTutorialNowWorking = true;
            jSignalActionWasDo.Dispatch();
            _lastSoftTutorialToLaunch = softTutorialType;
            // If waiting is requested, panels are open and no road is being built, the launch
            // happens when all panels hide. If waiting is requested during road building, it
            // subscribes to road controls instead. In every other case it launches now.
            if (waitForPanelsClose && !jUIManager.IsAllPanelsClosed && !jConstructionController.IsRoadBuildingMode)
            {
                jUIManager.SignalOnAllPanelsHide.AddOnce(() =>
                                                        {
                                                            OnNeedToLaunchSoftTutorial(softTutorialType);
                                                        });
            }
            else if (waitForPanelsClose && jConstructionController.IsRoadBuildingMode)
            {
                jSignalOnRoadControlsSetVisible.AddListener(OnRoadControlsSetVisible);
            }
            else
            {
                OnNeedToLaunchSoftTutorial(softTutorialType);
            }
        }

        private void OnRoadControlsSetVisible(Boolean state)
        {
        }

        protected virtual void OnNeedToLaunchSoftTutorial(SoftTutorialType softTutorialType)
        {
            jDebug.Log("Launched softTutorial" + softTutorialType + " View:" + GetType());
            // Resets CurrentAction and empties the list; subclass overrides add their actions
            // after this.
            BaseInit();
        }

        protected override void AllActionsCompletedCheck()
        {
            if (!IsAllActionsCompleted())
            {
                return;
            }

            // The flag is released before SoftTutorialCompleted. That way tutorials it launches,
            // and the follow-up launched from the completion signal, can take the flag. Whichever
            // of them takes it first blocks the rest.
            ActionsToDoList.Clear();
            HideAllElements();
            jSoftTutorial.IsSomeTutorialNowWorking = false;
            jGameCamera.SetZoomStatus(true);
            jSoftTutorial.SoftTutorialCompleted(SoftTutorialType);
            jSignalActionWasDo.Dispatch();
            jSignalSoftTutorialCompleted.Dispatch(SoftTutorialType);
        }

        protected override void BaseInit()
        {
            // -1 means no action has started yet.
            CurrentAction = -1;
            if (ActionsToDoList == null)
            {
                ActionsToDoList = new List<TutorialAction>();
            }

            if (ActionsToDoList.Count != 0)
            {
                ActionsToDoList.Clear();
            }
        }

        /// <summary>
        /// Marks the current part as done and moves the counter on, so the next call records the
        /// next part. This write is not followed by Save.
        /// </summary>
        protected void TrackCompletedActionsPart()
        {
            String keyName = String.Format("SoftTutorialType_{0}_actions_part_{1}_completed", SoftTutorialType, _currentActionsPart);
            _currentActionsPart++;
            jGamePrefs.SetInt(keyName, 1);
        }

        /// <summary>
        /// Advances only when the current part is recorded. For example, with parts 0 and 1 stored,
        /// the first two calls return true, and the third, on part 2, returns false.
        /// </summary>
        protected Boolean IsActionPartsCompleted()
        {
            String keyName = String.Format("SoftTutorialType_{0}_actions_part_{1}_completed", SoftTutorialType, _currentActionsPart);
            var isCompleted = jGamePrefs.GetInt(keyName) == 1;
            if (isCompleted)
            {
                _currentActionsPart++;
            }
            return isCompleted;
        }

        protected SoftTutorialType _lastSoftTutorialToLaunch;
        /// <summary>
        /// Kept in memory only: it starts at 0 for each instance and is rebuilt by calling
        /// IsActionPartsCompleted.
        /// </summary>
        private Int32              _currentActionsPart;
    }
}
