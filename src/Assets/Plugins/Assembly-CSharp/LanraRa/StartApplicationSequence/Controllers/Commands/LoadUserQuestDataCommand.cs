/*
 * Asks the server for the user's quest data and, in the callback, copies it into the injected
 * model and initializes the quests. It then announces that quests are loaded and reports a
 * preloader step. The command is not retained, so it finishes before the callback runs.
 */
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using strange.extensions.command.impl;
using System;

namespace AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands
{
  public class LoadUserQuestDataCommand : Command
  {
    [Inject]
    public IUserQuestData jUserQuestData { get; set; }

    [Inject]
    public SignalOnQuestsLoaded jSignalOnQuestsLoaded { get; set; }

    [Inject]
    public IServerCommunicator jServerCommunicator { get; set; }

    [Inject]
    public StepPreloaderSignal jStepPreloaderSignal { get; set; }

    public override void Execute()
    {
      this.jServerCommunicator.LoadUserQuestsData(this.jUserQuestData, (Action<IUserQuestData>) (questData =>
      {
        // Copies the data onto the injected model and calls InitUserQuest before either signal, so
        // listeners find the quests ready.
        this.jUserQuestData.UserQuestsData = questData.UserQuestsData;
        this.jUserQuestData.InitUserQuest();
        this.jSignalOnQuestsLoaded.Dispatch();
        this.jStepPreloaderSignal.Dispatch("On user quests loaded");
      }));
    }
  }
}
