namespace Assets.Scripts.Engine.UI.Views.Restaurant.Utils
{
	using System;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// The little timed animations of the restaurant's views, as coroutines of the view that asks for them (so they end
	/// with it, or with <see cref="StopCoroutine"/>).
	/// </summary>
	public static class AnimationUtils
	{
		/// <summary>Calls <paramref name="action"/> after <paramref name="delay"/> seconds.</summary>
		public static Coroutine ProcessAfterDelay(this MonoBehaviour owner, float delay, Action action)
		{
			return owner.StartCoroutine(ProcessAfterDelayCoroutine(delay, action));
		}

		/// <summary>
		/// Flashes <paramref name="graphic"/>: its colour goes from <paramref name="from"/> to <paramref name="to"/> in the
		/// first half of <paramref name="duration"/> and back in the second. The coroutine ends with the flash (a caller's
		/// coroutine can yield it).
		/// </summary>
		public static Coroutine Highlight(MonoBehaviour owner, Graphic graphic, float duration, Color from, Color to)
		{
			return owner.StartCoroutine(HighlightCoroutine(graphic, duration, from, to));
		}

		/// <summary>Stops the animations running on <paramref name="owner"/>.</summary>
		public static void StopCoroutine(MonoBehaviour owner)
		{
			owner.StopAllCoroutines();
		}

		private static IEnumerator ProcessAfterDelayCoroutine(float delay, Action action)
		{
			yield return new WaitForSeconds(delay);

			if (action != null)
			{
				action();
			}
		}

		private static IEnumerator HighlightCoroutine(Graphic graphic, float duration, Color from, Color to)
		{
			var halfDuration = duration / 2f;

			graphic.CrossFadeColor(from, 0f, true, true);
			graphic.CrossFadeColor(to, halfDuration, true, true);
			yield return new WaitForSeconds(halfDuration);

			graphic.CrossFadeColor(from, halfDuration, true, true);
			yield return new WaitForSeconds(halfDuration);
		}
	}
}
