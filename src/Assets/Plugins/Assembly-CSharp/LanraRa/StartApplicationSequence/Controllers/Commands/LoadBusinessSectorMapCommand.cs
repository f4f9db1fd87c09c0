/*
 * Declares no members of its own and runs with the base Command's behaviour.
 */
using strange.extensions.command.impl;

namespace AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands
{
  public class LoadBusinessSectorMapCommand : Command
  {
  }
}
