using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.command.impl;

namespace AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands
{
  /// <summary>
  /// The first command of the start sequence: logs the device in (IServerCommunicator.Authorize), which sets the access
  /// token that every following request carries and the server time. A failed login ends in
  /// ServerCommunicator.OnRequestError (its popup reloads the game), so the sequence waits there.
  /// </summary>
  public class CommandAuthorize : Command
  {
    [Inject]
    public IDebug jDebug { get; set; }

    [Inject]
    public IServerCommunicator jServerCommunicator { get; set; }

    public override void Execute()
    {
      this.Retain();
      this.jDebug.LogCommandRetrainRelease("CommandAuthorize", true);
      this.jServerCommunicator.Authorize(version =>
      {
        this.jDebug.LogCommandRetrainRelease("CommandAuthorize", false);
        this.Release();
      });
    }
  }
}
