/*
 * Links SignalStartPlayingStoryline to the storyline view. The listener is added on register and
 * removed on removal, and each dispatch calls PlayStory, which restarts from the first scene.
 */
using strange.extensions.mediation.impl;

namespace AllaVex.Engine.Storyline
{
	public class StorylineManagerMediator : Mediator
	{

		[Inject]
		public StorylineManagerView View { get; set; }
		
		[Inject]
		public SignalStartPlayingStoryline SignalStartPlayingStoryline { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();
			SignalStartPlayingStoryline.AddListener(OnStartPlaingCallback);
		}

		public override void OnRemove()
		{
			base.OnRemove();
			SignalStartPlayingStoryline.RemoveListener(OnStartPlaingCallback);
		}

		private void OnStartPlaingCallback()
		{
			View.PlayStory();
		}
	}
}
