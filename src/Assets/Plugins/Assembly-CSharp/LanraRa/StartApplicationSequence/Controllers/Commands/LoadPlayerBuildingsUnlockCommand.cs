/*
 * Requests the building unlock data for the current user city, copies the returned list into the
 * injected model and initializes it. The command is not retained, so it finishes before the data
 * arrives.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.City.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.command.impl;
using System;

namespace AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands
{
  public class LoadPlayerBuildingsUnlockCommand : Command
  {
    [Inject]
    public IUserUnlockBuildings jUserUnlockBuildings { get; set; }

    [Inject]
    public IServerCommunicator jServerCommunicator { get; set; }

    [Inject]
    public IGameManager jGameManager { get; set; }

    public override void Execute()
    {
      this.jServerCommunicator.LoadUserBuildingsUnlockData(this.jUserUnlockBuildings, this.jGameManager.CurrentUserCity.Id, (Action<IUserUnlockBuildings>) (userUnlockBuildings =>
      {
        // The list is copied onto the injected instance rather than replacing it, so holders of
        // that model see the loaded list before Init runs.
        this.jUserUnlockBuildings.UserUnlockBuildingsList = userUnlockBuildings.UserUnlockBuildingsList;
        this.jUserUnlockBuildings.Init();
      }));
    }
  }
}
