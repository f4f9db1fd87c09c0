/*
 * Signal without arguments; listeners are invoked with no data.
 */
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Extensions.LoaderPanel
{
  public class SignalUpdatePreloaderLoadedAsset : Signal
  {
  }
}
