/*
 * Adds an optional random start delay and per-frame materials to the custom-render animator. Awake
 * draws a delay between 0 and RandomTime. Update runs the strategy once to show a first frame,
 * then, if IsRandomStart is set, holds until the delay has run out before frames advance. A frame
 * whose AtlasSprite carries a material puts that material on the renderer before the sprite is
 * assigned. Play shows AnimationFrames[0] before starting.
 */
namespace Assets.LanraRa.Utilities.Sprites
{
	using System;
	using UnityEngine;

	public class CustomRenderSpriteMeshAnimator : CustomRenderSpriteAnimator
	{
		public bool IsRandomStart;
		public float RandomTime;

		protected override void Awake()
		{
			base.Awake();
			this._currentRandomTime = UnityEngine.Random.Range(0, RandomTime);
		}

		/// <summary>
		/// Forwards to the strategy for the current PlayMode. The loop and loop-pause modes throw
		/// NotSupportedException here.
		/// </summary>
		public Action<AnimationEventType> AnimationEventAction
		{
			get
			{
				return this.ModeStrategies[this.PlayMode].AnimationEventAction;
			} 
			set
			{
				this.ModeStrategies[this.PlayMode].AnimationEventAction = value;
			}
		}

		private float _currentRandomTime;
		private bool _isSetFirstSprite;
		protected override void Update()
		{
			if (this._isPaused)
			{
				return;
			}

			// For example, with RandomTime 2 and a drawn delay of 1.3, after the first Update the
			// animator returns early until about 1.3 s of deltaTime has been subtracted.
			if (this.IsRandomStart && this._currentRandomTime > 0 && this._isSetFirstSprite)
			{
				this._currentRandomTime -= Time.deltaTime;
				return;
			}

			this._isSetFirstSprite = true;

			var frame = this.ModeStrategies[this.PlayMode].Update(this);
			if (frame != null)
			{
				var sprite = (AtlasSprite)frame;
				var render = this.CacheMonobehavior.GetCacheComponent<CustomSpriteRender>();
				if (sprite.Material != null)
				{
					this.CacheMonobehavior.CachedRender.material = sprite.Material;
					// Setting CustomMaterial before NanoSprite makes
					// CustomSpriteRender.GetMaterial put the atlas texture onto this frame's
					// material.
					render.CustomMaterial = sprite.Material;
				}

				render.NanoSprite = (AtlasSprite)frame;
			}
		}

		protected override void AddRender()
		{
			var render = this.CacheMonobehavior.CachedGameObject.GetComponent<CustomSpriteRender>() ?? this.CacheMonobehavior.CachedGameObject.AddComponent<CustomSpriteRender>();
			render.isSharedMaterial = this.isSharedMaterial;
		}

		public override void Play()
		{
			var sprite = this.AnimationFrames[0];
			this.CacheMonobehavior.GetCacheComponent<CustomSpriteRender>().NanoSprite = sprite;
			base.Play();
		}
	}
}
