using strange.extensions.command.impl;

namespace AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands
{
  /// <summary>
  /// The command of the social network sign-in; it names the world the player selects when the account is bound
  /// (IServerCommunicator.BindSocialNetwork).
  /// </summary>
  public class CommandOnAutorizeInSocialNetwork : Command
  {
    /// <summary> The world to keep when the account is bound: none asked yet, the current one, or the other (the account's) one. </summary>
    public enum SelectWorld
    {
      None,
      Current,
      Other
    }
  }
}
