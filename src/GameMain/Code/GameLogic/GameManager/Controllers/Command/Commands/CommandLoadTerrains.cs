/*
 * Loads the environment terrains as a Strange command that holds its command sequence until
 * loading finishes. Retain keeps the command alive after Execute returns, and the load callback's
 * Release lets the next command run.
 */
using strange.extensions.command.impl;

namespace AllaVex.GameLogic.GameManager.Controllers {
    public class CommandLoadTerrains : Command {
        //---------------------------------------------------------------------
        // Public Properties
        //---------------------------------------------------------------------

        [Inject]
        public IEnviromentMapController EnviromentMapController { get; set; }



        //---------------------------------------------------------------
        // Strange Mapping
        //---------------------------------------------------------------

        /// ----------------------------------
        /// Called From Strange Command Mapping
        /// ----------------------------------
        public override void Execute() {
            Retain();
            // If LoadTerrains never invokes the callback, the command stays retained.
            EnviromentMapController.LoadTerrains(loadCallback);
        }


        private void loadCallback() {
            Release();
        }

    }

}
