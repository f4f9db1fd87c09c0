/*
 * Final step of a city map load: on its first execution it reports a preloader step, and on every
 * execution it broadcasts the finished-load signal with the load data, which CloudsController
 * listens for.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using strange.extensions.command.impl;

namespace AllaVex.GameLogic.GameManager.Controllers {


    public class FinishLoadMapCommand : Command {

        //---------------------------------------------------------------
        // Public Properties
        //---------------------------------------------------------------

        [Inject]
        public SignalOnFinishLoadCityMapSequence jSignalOnFinishLoadCityMapSequence { get; set; }

        [Inject]
        public LoadCityMapCommandData jLoadCityMapCommandData { get; set; }

        [Inject]
        public StepPreloaderSignal jStepPreloaderSignal { get; set; }

        /// <summary>
        /// A per-instance flag; the preloader message goes out only on this instance's first
        /// Execute.
        /// </summary>
        private bool _isFirstTimeLoaded;

        public override void Execute() {
            if (!_isFirstTimeLoaded) {
                _isFirstTimeLoaded = true;
                
                jStepPreloaderSignal.Dispatch("City map loaded");
            }

            // Dispatched on every execution, so each map load reaches the listeners.
            jSignalOnFinishLoadCityMapSequence.Dispatch(jLoadCityMapCommandData);
        }

    }

}
