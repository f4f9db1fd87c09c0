using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api
{
	/// <summary>
	/// The borders of a sector's map that the city camera may look at: a rectangle on the ground (world x and z).
	/// The point of the ground that the camera looks at is kept inside it, far enough from the borders that the
	/// visible half of the screen (the orthographic size, times <see cref="ZoomMarginFactor"/>) stays on the map.
	/// Set on the camera view and the camera model, per sector, by CameraMediator.
	/// </summary>
	public class CameraBounds : MonoBehaviour
	{
		public Vector2 Min;
		public Vector2 Max;

		[Range(0, 2)] public float ZoomMarginFactor = 1f;

		public Vector3 ClampByBorders(Vector3 position, float orthographicSize)
		{
			var margin = Mathf.Max(0f, orthographicSize * ZoomMarginFactor);

			position.x = ClampAxis(position.x, Min.x, Max.x, margin);
			position.z = ClampAxis(position.z, Min.y, Max.y, margin);

			return position;
		}

		private static float ClampAxis(float value, float min, float max, float margin)
		{
			if (min > max)
			{
				var swap = min;
				min = max;
				max = swap;
			}

			var from = min + margin;
			var to = max - margin;

			// The borders are closer than the visible area: the camera stays in the middle of them.
			if (from > to)
				return (min + max) * 0.5f;

			return Mathf.Clamp(value, from, to);
		}
	}
}
