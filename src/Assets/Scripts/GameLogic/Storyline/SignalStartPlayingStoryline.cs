/*
 * Parameterless signal; each dispatch makes StorylineManagerMediator call PlayStory.
 */
using strange.extensions.signal.impl;

namespace AllaVex.Engine.Storyline
{
	public class SignalStartPlayingStoryline : Signal
	{
	}
}
