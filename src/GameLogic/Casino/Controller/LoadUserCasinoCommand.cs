/*
 * Loads the player's casino data from the server and stores it in the injected IUserCasino. Retain
 * keeps the command alive across the asynchronous load, and Release comes only after SetData, so
 * the command counts as finished only once the data is stored.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.Casino.Model;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.command.impl;

namespace AllaVex.GameLogic.Casino.Controller
{
    public class LoadUserCasinoCommand : Command
    {
        [Inject]
        public IDebug jDebug { get; set; }

        [Inject] 
        public IUserCasino jUserCasino { get; set; }

        [Inject] 
        public IServerCommunicator jServerCommunicator { get; set; }

        public override void Execute()
        {
            jDebug.LogCommandRetrainRelease(nameof(LoadUserCasinoCommand), true);
            Retain();

            jServerCommunicator.LoadUserCasino(delegate(CasinoData casinoData)
            {
                jUserCasino.SetData(casinoData);
                jDebug.LogCommandRetrainRelease(nameof(LoadUserCasinoCommand),false);
                Release();
            });
        }
    }
}
