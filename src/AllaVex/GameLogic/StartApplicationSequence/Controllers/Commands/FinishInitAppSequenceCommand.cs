/*
 * Ends the startup sequence. It logs, reports the final preloader step, dispatches the finish
 * signal and hides the preloader. It then replaces the NeverSleep timeout set by
 * CommandSetGlobalSettings with the timeout from the build settings.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using strange.extensions.command.impl;
using UnityEngine;

namespace AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands
{
    public class FinishInitAppSequenceCommand : Command
    {
        [Inject]
        public IBuildSettings jBuildSettings { get; set; }

        [Inject]
        public FinishApplicationInitSignal jFinishApplicationInitSignal { get; set; }

        [Inject]
        public IDebug jDebug { get; set; }

        [Inject]
        public HidePreloaderAfterGameLaunchSignal jHidePreloaderSignal { get; set; }

        [Inject]
        public StepPreloaderSignal jStepPreloaderSignal { get; set; }

        public override void Execute()
        {
            jDebug.LogCommand("FinishInitAppSequenceCommand");
            jStepPreloaderSignal.Dispatch("On finish load application");
            jFinishApplicationInitSignal.Dispatch();

            jHidePreloaderSignal.Dispatch();

            // Done after the preloader is hidden, so the screen stays awake through the whole
            // loading sequence.
            Screen.sleepTimeout = jBuildSettings.ScreenSleepTimeout;
        }
    }
}
