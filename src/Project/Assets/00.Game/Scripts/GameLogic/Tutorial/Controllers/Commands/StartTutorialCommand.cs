/*
 * Starts the hard tutorial by dispatching StartTutorialSignal, unless the tutorial is already
 * completed. The command finishes synchronously.
 */
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using strange.extensions.command.impl;

namespace AllaVex.GameLogic.StartApplicationSequence.Tutorial
{
  public class StartTutorialCommand : Command
  {
    [Inject]
    public StartTutorialSignal StartTutorialSignal { get; set; }

    [Inject]
    public IHardTutorial jHardTutorial { get; set; }

    [Inject]
    public SignalPreloaderCloudHideEnded jSignalPreloaderCloudHideEnded { get; set; }

    public override void Execute()
    {
      // For a player who already completed the tutorial, nothing is dispatched.
      if (this.jHardTutorial.IsTutorialCompleted)
        return;
      this.StartTutorialSignal.Dispatch();
    }
  }
}
