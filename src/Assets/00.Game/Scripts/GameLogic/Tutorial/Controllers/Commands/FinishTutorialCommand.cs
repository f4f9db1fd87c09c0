/*
 * Logs the end of the hard tutorial and jumps it to the TutorialFinished step.
 * SignalOnFinishTutorial is dispatched from the jump's callback.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using strange.extensions.command.impl;

namespace AllaVex.GameLogic.StartApplicationSequence.Tutorial
{
  public class FinishTutorialCommand : Command
  {
    [Inject]
    public SignalOnFinishTutorial SignalOnFinishTutorial { get; set; }

    [Inject]
    public IDebug jDebug { get; set; }

    [Inject]
    public IHardTutorial jHardTutorial { get; set; }

    public override void Execute()
    {
      this.jDebug.Log((object) "<color=white>HardTutorial finished</color>", false);
      // The signal goes out only when JumpStep invokes the callback. Since there is no Retain, the
      // command does not wait for that.
      this.jHardTutorial.JumpStep(StepType.TutorialFinished, (System.Action) (() => this.SignalOnFinishTutorial.Dispatch()));
    }
  }
}
