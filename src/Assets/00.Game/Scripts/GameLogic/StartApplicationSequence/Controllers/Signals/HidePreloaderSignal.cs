/*
 * Argument-free signal that invokes its listeners on every Dispatch call.
 */
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals
{
  public class HidePreloaderSignal : Signal
  {
  }
}
