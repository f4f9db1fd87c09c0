namespace Assets.LanraRa.Utilities.Sprites
{
	using System;
	using System.Collections;

	/// <summary>
	/// How a SpriteAnimator walks through its frames (one implementation for each AnimationsPlayMode).
	/// </summary>
	public interface IAnimationPlayMode
	{
		/// <summary>The index of the current frame.</summary>
		int GetFrame { get; }

		/// <summary>Advances the animation by this frame's time; returns the frame to show now, or null to keep the shown one.</summary>
		object Update(SpriteAnimator spriteAnimator);

		/// <summary>Replaces the frames of the animation.</summary>
		void SetAnimationsFrames(IList frames);

		/// <summary>Called on the start and the end of the animation, where the mode supports it.</summary>
		Action<AnimationEventType> AnimationEventAction { get; set; }
	}
}
