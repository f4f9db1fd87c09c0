/*
 * Retains itself and asks the server to fill the injected player profile. In the load callback it
 * initializes the returned profile, logs, reports a preloader step, starts analytics and then
 * releases, so the startup sequence waits for the profile.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.Analytics.Model.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.command.impl;
using System;

namespace AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands
{
  public class CommandLoadPlayerProfile : Command
  {
    [Inject]
    public IDebug jDebug { get; set; }

    [Inject]
    public IServerCommunicator jServerCommunicator { get; set; }

    [Inject]
    public IPlayerProfile jPlayerProfile { get; set; }

    [Inject]
    public INanoAnalytics jNanoAnalitycs { get; set; }

    [Inject]
    public StepPreloaderSignal jStepPreloaderSignal { get; set; }

    public override void Execute()
    {
      this.Retain();
      this.jDebug.LogCommandRetrainRelease("LoadPlayerProfileCommand", true);
      this.jServerCommunicator.LoadUserProfile(this.jPlayerProfile, new Action<IPlayerProfile>(this.onProfileWasLoaded));
    }

    private void onProfileWasLoaded(IPlayerProfile profile)
    {
      // Init is called on the profile passed to the callback.
      profile.Init();
      this.jDebug.LogCommandRetrainRelease("LoadPlayerProfileCommand", false);
      this.jStepPreloaderSignal.Dispatch("On player profile loaded");
      // Analytics start only after the profile is loaded and initialized.
      this.jNanoAnalitycs.InitAnalitics();
      this.Release();
    }
  }
}
