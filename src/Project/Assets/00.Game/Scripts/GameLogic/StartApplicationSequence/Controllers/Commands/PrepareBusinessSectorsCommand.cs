/*
 * Shows map clouds over the heavy industry sector when the game manager reports it locked, and
 * removes them otherwise. Everything runs synchronously inside Execute.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.FX;
using AllaVex.GameLogic.GameManager.Models.api;
using strange.extensions.command.impl;

namespace AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands
{
  public class PrepareBusinessSectorsCommand : Command
  {
    [Inject]
    public IDebug jDebug { get; set; }

    [Inject]
    public SignalShowMapClouds jSignalShowMapClouds { get; set; }

    [Inject]
    public SignalRemoveMapClouds jSignalRemoveMapClouds { get; set; }

    [Inject]
    public IGameManager jGameManager { get; set; }

    public override void Execute()
    {
      this.jDebug.LogCommand("PrepareBusinessSectorsCommand");
      // Exactly one of the two signals is dispatched, chosen by the sector's current lock state.
      if (this.jGameManager.IsSectorLocked(BusinessSectorsTypes.HeavyIndustry.GetBusinessSectorId()))
        this.jSignalShowMapClouds.Dispatch(BusinessSectorsTypes.HeavyIndustry);
      else
        this.jSignalRemoveMapClouds.Dispatch(BusinessSectorsTypes.HeavyIndustry);
    }
  }
}
