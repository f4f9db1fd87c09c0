/*
 * Holds shared timings in seconds and colors for the restaurant panel. FadeTime also sets the
 * draggable ingredient's fade and the delay before it is reset.
 */
namespace Assets.Scripts.Engine.UI.Views.Restaurant
{
	using UnityEngine;

	public static class RestaurantConst
	{
		public const float HighlightTime = 0.8f;
		public const float FadeTime = 0.3f;
		public const float CheckAnimationTime = 1f;
		public const float ParticlesAnimationTime = 1.3f;
		public const float ResultsAnimationTime = 1.8f;

		public const int RemainingToBlink = 10;
		public const float BlinkTime = 1f;
		/// <summary>
		/// Channels are 0 to 1 floats, so 0.78 in a single channel gives a dark red here and a dark
		/// green below.
		/// </summary>
		public static readonly Color ColorRemaining = new Color(0.78f, 0, 0);
		public static readonly Color ColorRight = new Color(0, 0.78f, 0);
		public static readonly Color ColorRight0 = new Color(0, 0.78f, 0, 0);
		public static readonly Color ColorWhite0 = new Color(1, 1, 1, 0);
	}
}
