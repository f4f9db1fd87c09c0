namespace Assets.LanraRa.Utilities.Sprites
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Plays a frame animation of atlas sprites on its GameObject. Each frame the play mode of <see cref="PlayMode"/>
	/// (a strategy of <see cref="ModeStrategies"/>) tells which frame to show; the subclasses show it with their render
	/// (<see cref="AddRender"/> puts that render on the GameObject when the animator awakes).
	/// </summary>
	public abstract class SpriteAnimator : MonoBehaviour
	{
		/// <summary>Frames a second.</summary>
		public int FrameRate = 24;

		/// <summary>Seconds of pause between two runs of the animation (AnimationsPlayMode.LoopPause).</summary>
		public float LoopPause;

		public AnimationsPlayMode PlayMode = AnimationsPlayMode.Loop;

		/// <summary>Whether the animation runs from the start, without a call of <see cref="Play"/>.</summary>
		public bool PlayOnAwake = true;

		/// <summary>Whether the render draws with the shared material (true) or an own copy of it.</summary>
		public bool isSharedMaterial = true;

		/// <summary>Whether the animator may be simplified with the level of detail of the map (off for animations that must always run).</summary>
		public bool isUseLods = true;

		public List<AtlasSprite> AnimationFrames = new List<AtlasSprite>();

		protected bool _isPaused;

		private IDictionary<AnimationsPlayMode, IAnimationPlayMode> _modeStrategies;
		private CacheMonobehavior _cacheMonobehavior;

		public virtual CacheMonobehavior CacheMonobehavior
		{
			get
			{
				return this._cacheMonobehavior ?? (this._cacheMonobehavior = new CacheMonobehavior(this));
			}
		}

		/// <summary>The play modes this animator can run, by mode; each keeps its own copy of the frames.</summary>
		protected IDictionary<AnimationsPlayMode, IAnimationPlayMode> ModeStrategies
		{
			get
			{
				if (this._modeStrategies == null)
				{
					this._modeStrategies = new Dictionary<AnimationsPlayMode, IAnimationPlayMode>(new AnimationsPlayModeComparer())
					{
						{ AnimationsPlayMode.Loop, new LoopAnimationMode(new List<AtlasSprite>(this.AnimationFrames)) },
						{ AnimationsPlayMode.LoopPause, new LoopPauseAnimationMode(new List<AtlasSprite>(this.AnimationFrames)) }
					};
				}

				return this._modeStrategies;
			}
		}

		protected virtual void Awake()
		{
			if (!this.ModeStrategies.ContainsKey(this.PlayMode))
			{
				Debug.LogError(string.Format("{0}: play mode {1} is not supported, {2} is used", this.name, this.PlayMode, AnimationsPlayMode.Loop));
				this.PlayMode = AnimationsPlayMode.Loop;
			}

			this._isPaused = !this.PlayOnAwake;
			this.AddRender();
		}

		/// <summary>Shows the frame that the play mode gives for this frame of the game.</summary>
		protected abstract void Update();

		/// <summary>Puts the render that shows the frames on the GameObject.</summary>
		protected abstract void AddRender();

		public virtual void Play()
		{
			this._isPaused = false;
		}

		public virtual void Pause()
		{
			this._isPaused = true;
		}

		/// <summary>Replaces the frames of the animation (for every play mode).</summary>
		public void SetFrames(List<AtlasSprite> frames)
		{
			this.AnimationFrames = frames != null ? new List<AtlasSprite>(frames) : new List<AtlasSprite>();

			foreach (var strategy in this.ModeStrategies.Values)
			{
				strategy.SetAnimationsFrames(this.AnimationFrames);
			}
		}
	}
}
