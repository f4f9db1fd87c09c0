/*
 * Signal with one LoaderPanelType argument, passed to every listener on dispatch.
 */
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals
{
  public class ShowPreloaderSignal : Signal<LoaderPanelType>
  {
  }
}
