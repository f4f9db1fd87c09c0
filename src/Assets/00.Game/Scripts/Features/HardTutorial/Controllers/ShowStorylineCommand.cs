/*
 * Plays the storyline step of the hard tutorial when it is the current step. The command stays
 * retained, listens once for the storyline's end and starts playback. When the storyline ends, it
 * marks the step completed and releases itself. In any other step it only logs and finishes at
 * once.
 */
using AllaVex.Engine.Storyline;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using strange.extensions.command.impl;
using Debug = Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api.IDebug;

namespace AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands
{
    public class ShowStorylineCommand : Command
    {
        [Inject]
        public Debug Debug { get; set; }
        
        [Inject]
        public IHardTutorial HardTutorial { get; set; }

        [Inject]
        public SignalStartPlayingStoryline SignalStartPlayingStoryline { get; set; }
        
        [Inject]
        public SignalOnStorylineCompleted SignalOnStorylineCompleted { get; set; }

        public override void Execute()
        {
            if (HardTutorial.CurrentStep == StepType.Storyline)
            {
                Debug.LogCommandRetrainRelease("ShowStorylineCommand", true);
                
                // retained before the storyline starts: its end may come at once (no scenes to play, or skipped)
                Retain();
                // The listener is attached ahead of Dispatch so that an immediate completion still
                // reaches the handler, and AddOnce drops it after one call.
                SignalOnStorylineCompleted.AddOnce(OnStorylineCompleted);
                SignalStartPlayingStoryline.Dispatch();
            }
            else
            {
                // No Retain happens on this path, so the command ends when Execute returns.
                Debug.LogCommand("ShowStorylineCommand: skip storyline");
            }
        }

        private void OnStorylineCompleted()
        {
            // The step is marked completed before Release, while the command is still retained.
            HardTutorial.StepCompleted(StepType.Storyline);
            
            Debug.LogCommandRetrainRelease("ShowStorylineCommand", false);
            
            Release();
        }
    }
}
