/*
 * Sets the current user city after the map objects generator for the loaded sector reports that it
 * is ready. Execute retains the command, subscribes to the ready signal and dispatches the init
 * request with the sector id. The callback unsubscribes, picks the city and releases the command,
 * so the sequence waits for the generator.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using strange.extensions.command.impl;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl;

namespace AllaVex.GameLogic.GameManager.Controllers
{
    public class InitUserCityCommand : Command
    {
        //---------------------------------------------------------------
        // Public Properties
        //---------------------------------------------------------------
        [Inject]
        public LoadCityMapCommandData jCommandInData { get; set; }

        [Inject]
        public SignalOnInitMapObjectsGenerator jSignalOnInitMapObjectsGenerator { get; set; }

        [Inject]
        public SignalInitMapObjectsGenerator jInitMapObjectsGenerator { get; set; }

        [Inject]
        public IPlayerProfile PlayerProfile { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public IDebug jDebug { get; set; }

        public override void Execute()
        {
            Retain();
            // Logging is paired with the one before Release, marking when the command is held and
            // freed.
            jDebug.LogCommandRetrainRelease(this, true);
            // Subscribing before Dispatch catches a reply sent during the dispatch itself.
            jSignalOnInitMapObjectsGenerator.AddListener(OnInitMapObjectsGeneratorCallback);
            jInitMapObjectsGenerator.Dispatch(jCommandInData.BusinessSectorId);
        }

        /// <summary>
        /// The listener is removed first, so later ready signals do not call this finished command
        /// again.
        /// </summary>
        private void OnInitMapObjectsGeneratorCallback()
        {
            //Remove Listener
            jSignalOnInitMapObjectsGenerator.RemoveListener(OnInitMapObjectsGeneratorCallback);
            // When the profile id matches the local profile, its own city is used; any other
            // profile id gets a new MUserCity.
            if (PlayerProfile.Id == jCommandInData.PlayerProfileId)
            {
                jGameManager.CurrentUserCity = PlayerProfile.UserCity;
            }
            else
            {
                jGameManager.CurrentUserCity = new MUserCity();
            }

            //Release
            jDebug.LogCommandRetrainRelease(this, false);
            Release();
        }
    }

}
