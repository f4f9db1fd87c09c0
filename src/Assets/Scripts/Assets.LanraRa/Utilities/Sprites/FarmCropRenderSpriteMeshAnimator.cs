/*
 * Animator that plays frames while sliding its transform between StartPosition and EndPosition and
 * back. Play resets the timer and the journey length, and each Update lerps the local position by
 * elapsed time times Speed over that length. On the outbound leg, QuarterPastCropSignal fires the
 * first time x drops below half of EndPosition.x. Reaching the end turns the leg around, and
 * finishing the return leg pauses the animator and fires CropEndedSignal.
 */
namespace Assets.LanraRa.Utilities.Sprites
{
	using strange.extensions.signal.impl;
	using UnityEngine;

	public class FarmCropRenderSpriteMeshAnimator : CustomRenderSpriteMeshAnimator
	{
		public Signal QuarterPastCropSignal = new Signal();
		public Signal CropEndedSignal = new Signal();

		public float Speed;

		public Vector3 StartPosition;
		public Vector3 EndPosition;

		private float _startTime;
		private float _journeyLength;

		private bool _isReturn;
		private bool _isQuarter;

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

			// With Speed 2 and a journey length of 4, after 1 s distCovered is 2 and fracJourney
			// is 0.5, so the object is halfway. Vector3.Lerp clamps fracJourney to 1, so the
			// position stops exactly at EndPosition.
			var distCovered = (Time.time - this._startTime) * this.Speed;
			var fracJourney = distCovered / this._journeyLength;
			this.transform.localPosition = Vector3.Lerp(this.StartPosition, this.EndPosition, fracJourney);

			if (!this._isQuarter && !this._isReturn)
			{
				if (this.transform.localPosition.x < this.EndPosition.x / 2f)
				{
					this._isQuarter = true;
					this.QuarterPastCropSignal.Dispatch();
				}
			}

			if (Vector3.Distance(this.transform.localPosition, this.EndPosition) < 0.001f)
			{
				if (this._isReturn)
				{
					this._isQuarter = false;
					this._isReturn = false;
					this.Pause();

					this.CropEndedSignal.Dispatch();
				}
				else
				{
					this._isReturn = !this._isReturn;
				}

				// Swapping the ends twice restores them: after the outbound leg Start and End are
				// reversed, and after the return leg they are back in their first order for the
				// next Play.
				this.EndPosition = this.StartPosition;
				this.StartPosition = this.transform.localPosition;
				this._journeyLength = Vector3.Distance(this.StartPosition, this.EndPosition);
				this._startTime = Time.time;
			}
		}

		/// <summary>
		/// Forces a per-renderer material whatever the inspector says, so texture changes stay on
		/// this renderer.
		/// </summary>
		protected override void AddRender()
		{
			var render = this.CacheMonobehavior.CachedGameObject.GetComponent<CustomSpriteRender>() ?? this.CacheMonobehavior.CachedGameObject.AddComponent<CustomSpriteRender>();
			render.isSharedMaterial = false;
		}

		public override void Play()
		{
			this.isUseLods = false;
			var sprite = this.AnimationFrames[0];
			this.CacheMonobehavior.GetCacheComponent<CustomSpriteRender>().NanoSprite = sprite;
			this._startTime = Time.time;
			this._journeyLength = Vector3.Distance(this.StartPosition, this.EndPosition);
			base.Play();
		}

		/// <summary>
		/// Starts the return leg at once toward a fixed local point given here. Because _isReturn
		/// is set, the quarter check is skipped, and arrival pauses the animator and fires
		/// CropEndedSignal.
		/// </summary>
		public void RollbackAnimation()
		{
			this._isReturn = true;
			this.EndPosition = new Vector3(0f, 0.01f, -0.02f);
			this.StartPosition = this.transform.localPosition;
			this._journeyLength = Vector3.Distance(this.StartPosition, this.EndPosition);
			this._startTime = Time.time;
		}
	}
}
