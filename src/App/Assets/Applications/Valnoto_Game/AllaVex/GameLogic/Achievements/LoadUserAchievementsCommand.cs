/*
 * Loads the player's achievement progress from the server and builds the achievement model before
 * startup continues. It passes the injected model to the server communicator, and the server calls
 * OnLoadUserAchievements when the request completes. That callback initialises the model and then
 * dispatches the preloader step signal. The debug log call with true and false marks the start and
 * end of the request.
 */
using strange.extensions.command.impl;
using AllaVex.GameLogic.Achievements;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.GameManager.Models.api;

public class LoadUserAchievementsCommand : Command
{
    #region Inject

    [Inject]
    public IServerCommunicator jServerCommunicator { get; set; }

    [Inject]
    public IUserAchievementsData jUserAchievementsData { get; set; }

    [Inject]
    public IDebug jDebug { get; set; }

    [Inject]
    public IGameManager jGameManager { get; set; }

    [Inject]
    public StepPreloaderSignal jStepPreloaderSignal { get; set; }

    #endregion    

    public override void Execute()
    {
        jDebug.LogCommandRetrainRelease("LoadUserAchievementsCommand", true);
        jServerCommunicator.LoadUserAchievementsData(jUserAchievementsData, OnLoadUserAchievements);
    }

    private void OnLoadUserAchievements(IUserAchievementsData userAchievementsData)
    {
        // Init runs before the preloader signal, so the achievement lists are already built when
        // the next step is triggered.
        userAchievementsData.Init();

        jDebug.LogCommandRetrainRelease("LoadUserAchievementsCommand", false);
        jStepPreloaderSignal.Dispatch("On load user Achivements");
    }
}
