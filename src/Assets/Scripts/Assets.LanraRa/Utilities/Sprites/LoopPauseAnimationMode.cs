/*
 * Play-mode strategy like the plain loop, except that after the last frame it wraps to frame 0 and
 * then holds for spriteAnimator.LoopPause seconds before advancing again. Update returns the frame
 * to show when one is due and null otherwise. It adds TimeOptimizator.DeltaTime both to the frame
 * timer and to the pause timer.
 */
namespace Assets.LanraRa.Utilities.Sprites
{
	using System;
	using System.Collections;
	using Assets.LanraRa.UtilitesEngine;

	public class LoopPauseAnimationMode : IAnimationPlayMode
	{
		private readonly IList _collection;
		private int _currentSprite;
		private float _currentTime;

		private float _timeForFrame;
		private float _cachedFrameRate;

		private bool _isPaused;
		private float _pausedTime;

		public LoopPauseAnimationMode(IList collection)
		{
			this._collection = collection;
			this._currentSprite = 0;
			this._currentTime = 0;
			this._timeForFrame = 1f;
			this._cachedFrameRate = 0;
			this._isPaused = false;
		}

		public int GetFrame
		{
			get { return this._currentSprite; }
		}

		public object Update(SpriteAnimator spriteAnimator)
		{
			var frameRate = spriteAnimator.FrameRate;
			if (this._collection.Count <= 0 || frameRate <= 0)
			{
				return null;
			}

			if (this._cachedFrameRate != frameRate)
			{
				this._timeForFrame = 1.0f / frameRate;
				this._cachedFrameRate = frameRate;
			}

			// While paused, every call returns null, so frame 0 stays on screen. The tick on which
			// the pause time is reached also returns null, and frame timing starts again from zero
			// on the next tick.
			if (this._isPaused)
			{
				this._pausedTime += TimeOptimizator.DeltaTime;

				var pauseTime = spriteAnimator.LoopPause;

				if (this._pausedTime >= pauseTime)
				{
					this._isPaused = false;
					this._pausedTime = 0;
				}

				return null;
			}

			if (this._currentTime < this._timeForFrame)
			{
				this._currentTime += TimeOptimizator.DeltaTime;
			}
			else
			{
				this._currentTime = 0;
				this._currentSprite++;
				// With 3 frames at 10 fps and LoopPause 1.5, frames 1 and 2 are shown, then frame
				// 0 is returned and a hold of about 1.5 s begins.
				if (this._currentSprite >= this._collection.Count)
				{
					this._currentSprite = 0;
					this._isPaused = true;
				}

				return this._collection[this._currentSprite];
			}

			return null;
		}

		public void SetAnimationsFrames(IList frames)
		{
			this._collection.Clear();
			foreach (var animationFrame in frames)
			{
				this._collection.Add(animationFrame);
			}
		}

		/// <summary>
		/// Throws on both get and set, like the plain loop mode.
		/// </summary>
		public Action<AnimationEventType> AnimationEventAction
		{
			get
			{
				throw new NotSupportedException();
			}

			set
			{
				throw new NotSupportedException();
			}
		}
	}
}
