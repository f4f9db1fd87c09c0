/*
 * Play-mode strategy that cycles through a frame list forever at the animator's FrameRate, driven
 * by TimeOptimizator.DeltaTime. The animator calls the explicit IAnimationPlayMode.Update every
 * frame. It returns the next frame object once enough time has built up and null otherwise, so the
 * caller only redraws on a change. SetAnimationsFrames refills the list it was given in place.
 */
namespace Assets.LanraRa.Utilities.Sprites
{
	using System;
	using System.Collections;
	using Assets.LanraRa.UtilitesEngine;

	public class LoopAnimationMode : IAnimationPlayMode
	{
		private readonly IList _collection;
		private int _currentFrame;
		private float _currentTime;

		private float _timeForFrame;
		private float _cachedFrameRate;

		public LoopAnimationMode(IList collection)
		{
			this._collection = collection;
			this._currentFrame = 0;
			this._currentTime = 0;

			this._timeForFrame = 1f;
			this._cachedFrameRate = 0;
		}

		public int GetFrame
		{
			get { return this._currentFrame; }
		}

		public void Update(int frameRate, params float[] options)
		{

		}

		public void SetAnimationsFrames(IList frames)
		{
			this._collection.Clear();
			foreach (var animationFrame in frames)
			{
				this._collection.Add(animationFrame);
			}
		}

		object IAnimationPlayMode.Update(SpriteAnimator spriteAnimator)
		{
			var frameRate = spriteAnimator.FrameRate;
			if (this._collection.Count <= 0 || frameRate <= 0)
			{
				return null;
			}

			// The frame time is recomputed only when the rate changes; for example, 12 fps gives
			// about 0.0833 s.
			if (this._cachedFrameRate != frameRate)
			{
				this._timeForFrame = 1.0f /frameRate;
				this._cachedFrameRate = frameRate;
			}

			// Time carried past the threshold is dropped when the counter resets. At 10 fps with
			// 0.016 s ticks, seven ticks reach 0.112, and the eighth tick advances the frame, so
			// each frame lasts 0.128 s.
			if (this._currentTime < this._timeForFrame)
			{
				this._currentTime += TimeOptimizator.DeltaTime;
			}
			else
			{
				this._currentTime = 0;
				this._currentFrame++;
				// The increment comes before the return, so the first frame returned is index 1,
				// and index 0 comes back only after a wrap.
				this._currentFrame %= this._collection.Count;

				return this._collection[this._currentFrame];
			}

			return null;
		}

		/// <summary>
		/// Throws on both get and set, so CustomRenderSpriteMeshAnimator.AnimationEventAction
		/// throws while this mode is active.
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
