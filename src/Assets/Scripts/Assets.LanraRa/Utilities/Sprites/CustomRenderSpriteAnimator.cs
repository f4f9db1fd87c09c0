/*
 * SpriteAnimator that draws through a CustomSpriteRender: each unpaused Update asks the strategy
 * for the current PlayMode for a frame, and assigns it as an AtlasSprite when one is due.
 */
namespace Assets.LanraRa.Utilities.Sprites
{
	public class CustomRenderSpriteAnimator : SpriteAnimator
	{
		protected override void Update()
		{
			if (this._isPaused)
			{
				return;
			}

			var frame = this.ModeStrategies[this.PlayMode].Update(this);
			if (frame != null)
			{
				this.CacheMonobehavior.GetCacheComponent<CustomSpriteRender>().NanoSprite = (AtlasSprite)frame;
			}
		}

		/// <summary>
		/// Reuses an existing CustomSpriteRender or adds one, and passes on this animator's
		/// isSharedMaterial.
		/// </summary>
		protected override void AddRender()
		{
			var render = this.CacheMonobehavior.CachedGameObject.GetComponent<CustomSpriteRender>() ?? this.CacheMonobehavior.CachedGameObject.AddComponent<CustomSpriteRender>();
			render.isSharedMaterial = this.isSharedMaterial;
		}
	}
}
