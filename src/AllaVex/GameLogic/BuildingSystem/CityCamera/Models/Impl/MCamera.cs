/*
 * Keeps the city camera's logical position and zoom and turns input into camera moves. After
 * injection, PostConstruct subscribes Swipe, SwipeEnd and Zoom to the input signals and caches a
 * MonoBehaviour on the main camera to run coroutines. Each move changes Position or CurrentZoom,
 * clamps the position through CameraBounds, and dispatches a signal with the new value for
 * listeners to follow. When a drag ends, a coroutine keeps moving the camera by a damped copy of
 * the last swipe offset until it fades; a new swipe, or a zoom that passes its checks, stops it.
 * Swipe and Zoom are gated by the tutorial lock and flags, while AutoZoom, ZoomTo and SwipeTo move
 * the camera from code without those checks.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Utilities;
using strange.extensions.mediation.api;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using AllaVex.Engine.BuildingSystem.GlobalCityMap;
using AllaVex.Engine.UI;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Impl
{
	public class MCamera : ICamera
	{
		/// <summary>
		/// Offset applied by the last Swipe; SwipeEnd uses it to start inertia, and zero means
		/// there is nothing to carry on.
		/// </summary>
		private Vector3F _lastSwipeOffset;
		/// <summary>
		/// Handle of the running inertia coroutine, kept so Swipe can stop it; null when none runs.
		/// </summary>
		private IEnumerator _inertiaCoroutine;
		private MonoBehaviour _cameraMonoBehaviour;

		#region Constant

		private const float INERTIAL_LAG = 0.016f;

		/// <summary>
		/// Each inertia step multiplies the offset by 0.8 and ends once every axis is below 0.04;
		/// an offset of 1 fades after 15 steps, since 0.8^15 ≈ 0.035.
		/// </summary>
		private const float INERTIAL_DAMPING_FACTOR = 0.8f;
		private const float INERTIAL_BOTTOM_BORDER = 0.04f;

		#endregion

		#region Injects

		[Inject]
		public IGameManager GameManager { get; set; }

		[Inject]
		public SignalOnPinch jSignalOnPinch { get; set; }

		[Inject]
		public SignalCameraSwipe jSignalCameraSwipe { get; set; }

		[Inject]
		public SignalOnSwipeEnd jSignalOnSwipeEnd { get; set; }

		[Inject]
		public SignalOnCameraSwiped jSignalOnSwipeCamera { get; set; }

		[Inject]
		public InertiaCameraSignal jInertiaOnSwipeCamera { get; set; }

		[Inject]
		public ZoomCameraSignal jSignalOnZoomCamera { get; set; }

		[Inject]
		public SignalOnAutoZoomCamera jSignalOnAutoZoomCamera { get; set; }

		[Inject]
		public SignalOnAutoSwipeCamera jSignalOnAutoSwipeCamera { get; set; }

		[Inject]
		public IUIManager jUiManager { get; set; }

		[Inject]
		public IHardTutorial jHardTutorial { get; set; }

		#endregion

		public MCamera()
		{
			// Zoom is enabled by default; SetZoomStatus switches it.
			_isZoomEnabled = true;
		}

		#region Properties

		public CameraBounds CameraBounds { get; set; }

		public Vector3F Position { get; set; }

		public Vector2F GetScreenDimentions
		{
			get { return new Vector2F(Screen.width, Screen.height); }
		}

		private ICityGrid CityGrid { get; set; }

		public float SwipeSensitivityMax { get; set; }

		public float SwipeSensitivityMin { get; set; }

		public float ZoomSensitivity { get; set; }

		public float CurrentZoom { get; set; }

		public float MinZoom { get; set; }

		public float MaxZoom { get; set; }

		/// <summary>
		/// Where CurrentZoom sits between MinZoom and MaxZoom: with 10 and 30, a zoom of 20 gives
		/// 0.5. MinZoom and MaxZoom must differ.
		/// </summary>
		public float CurrentZoomPercent { get { return (CurrentZoom - MinZoom) / (MaxZoom - MinZoom); } }

		private float MinPosX { get; set; }

		private float MaxPosX { get; set; }

		private float MinPosZ { get; set; }

		private float MaxPosZ { get; set; }

		public float AngleDereees { get; set; }

		public float CameraHeight { get; set; }

		private bool _isZoomEnabled { get; set; }

		public void SetZoomStatus(bool state)
		{
			_isZoomEnabled = state;
		}

		#endregion

		#region Methods

		/// <summary> Zoom camera by zoomStrenght; </summary>
		/// <param name="zoomStrenght"></param>
		public void Zoom(float zoomStrenght)
		{
			// Manual zoom is ignored while the tutorial locks swipes, while zoom is disabled, or
			// while the UI manager does not approve camera zoom.
			if(jHardTutorial.IsNeedToLockSwipe)
				return;

			if (!_isZoomEnabled || !jUiManager.IsCameraZoomApprovedByUIManager) return;

			// Example: zoom 20, strength 5 and sensitivity 2 give 30, which is then clamped into
			// MinZoom..MaxZoom.
			CurrentZoom += zoomStrenght * ZoomSensitivity;
			CurrentZoom = Mathf.Clamp(CurrentZoom, MinZoom, MaxZoom);

			jSignalOnZoomCamera.Dispatch(CurrentZoom);
			
			// A zero swipe stops any inertia and, unless drags are blocked, re-clamps Position
			// against bounds that depend on the new zoom and dispatches it.
			Swipe(Vector3F.Zero);
		}

		public void AutoZoom(float zoomStrenght, float speed = -1, bool hardAutoZoom = false)
		{
			// Sets an absolute zoom, clamped, with no tutorial or zoom-flag checks; Position is
			// not moved here.
			CurrentZoom = zoomStrenght;
			CurrentZoom = Mathf.Clamp(CurrentZoom, MinZoom, MaxZoom);

			jSignalOnAutoZoomCamera.Dispatch(CurrentZoom, speed, hardAutoZoom);
		}

		public void ZoomTo(Vector2F swipePosition, CameraSwipeMode mode, float zoomStrenght, float speed = -1, bool hardAutoSwipe = false)
		{
			AutoZoom(zoomStrenght, speed);
			SwipeTo(swipePosition, mode, speed, hardAutoSwipe);
		}

		public void ZoomTo(IMapObject target, CameraSwipeMode mode, float zoomPercent, float speed = -1, bool hardAutoSwipe = false)
		{
			// Aims at the object's centre: its map position plus half its dimensions, shifted by
			// the x and z of its map view. Lerp turns zoomPercent into a zoom, e.g. 0.25 with 10
			// and 30 gives 15.
			var cityMapView = GameManager.GetMapView(target.SectorId);
			var mapPosition = new Vector2F(cityMapView.transform.position.x, cityMapView.transform.position.z);
			var swipePosition = target.MapPosition + target.Dimensions / 2 + mapPosition;
			var zoomStrenght = Mathf.Lerp(MinZoom, MaxZoom, zoomPercent);

			AutoZoom(zoomStrenght, speed);
			SwipeTo(swipePosition, mode, speed, hardAutoSwipe);
		}

		public void ZoomTo(AGlobalCityBuildingView view, CameraSwipeMode mode, float zoomPercent, float speed = -1, bool hardAutoSwipe = false)
		{
			// Uses the midpoint zoom and a point 2 past the view's transform on x and z, and flies
			// there at the default speed.
			var zoomStrenght = Mathf.Lerp(MinZoom, MaxZoom, 0.5f);
			var swipePosition = new Vector2F(view.CacheMonobehavior.CachedTransform.position.x + 2, view.CacheMonobehavior.CachedTransform.position.z + 2);

			AutoZoom(zoomStrenght);
			SwipeTo(swipePosition, CameraSwipeMode.Fly);
		}

		public void FocusOnMapObject(IMapObject mapObject)
		{
			var currentZoomStrenght = CurrentZoom;

			// Keeps the current zoom when it is below half the range; otherwise sets it to the
			// midpoint of the range.
			if (CurrentZoomPercent >= 0.5f)
				currentZoomStrenght = Mathf.Lerp(MinZoom, MaxZoom, 0.5f);

			var cameCityMap = GameManager.GetMapView(mapObject.SectorId);
			// Targets the object's position plus its dimensions minus one on each axis, plus the
			// map view's x and z; the move flies at speed 4 as a hard auto-swipe.
			var swipePosition = mapObject.MapPosition + mapObject.Dimensions - Vector2F.one + new Vector2F (cameCityMap.transform.position.x, cameCityMap.transform.position.z);

			ZoomTo(swipePosition, CameraSwipeMode.Fly, currentZoomStrenght, 4f, true);
		}

		/// <summary> Swipe camera to swipeDirection; </summary>
		/// <param name="swipeDirection"></param>
		public void Swipe(Vector3F swipeDirection)
		{
			if(jHardTutorial.IsNeedToLockSwipe)
				return;

			// A new drag cancels running inertia first, even when the drag itself is then blocked.
			if (_cameraMonoBehaviour != null && _inertiaCoroutine != null)
			{
				_cameraMonoBehaviour.StopCoroutine(_inertiaCoroutine);
				_lastSwipeOffset = Vector3F.Zero;
				_inertiaCoroutine = null;
			}

			if (IsDragBlocked)
				return;

			// Sensitivity scales with zoom, from SwipeSensitivityMin at MinZoom to
			// SwipeSensitivityMax at MaxZoom, e.g. 1 and 3 at 50% give 2.
			float swipeSensitivity = Mathf.Lerp(SwipeSensitivityMin, SwipeSensitivityMax, CurrentZoomPercent);

			_lastSwipeOffset = swipeDirection * swipeSensitivity;
			Position = Position + _lastSwipeOffset;

			CheckPositionThresholds();

			jSignalOnSwipeCamera.Dispatch(Position);
		}

		public void SwipeEnd()
		{
			if (IsDragBlocked)
				return;

			// Nothing to continue after a zero swipe, such as the one Zoom sends.
			if (_lastSwipeOffset == Vector3F.Zero)
				return;

			_inertiaCoroutine = InertiaCoroutine(_lastSwipeOffset);

			// Without a MonoBehaviour on the main camera, the coroutine is created but never
			// started, so no inertia happens.
			if (_cameraMonoBehaviour != null)
				_cameraMonoBehaviour.StartCoroutine(_inertiaCoroutine);
		}

		/// <summary> Smoothing avarage camera vectors </summary>
		private IEnumerator InertiaCoroutine(Vector3F lastSwipeOffset)
		{
			while (true)
			{
				// Damps a local copy of the offset; the field is reset only once the motion falls
				// below the threshold.
				lastSwipeOffset = lastSwipeOffset * INERTIAL_DAMPING_FACTOR;

				if (Mathf.Abs(lastSwipeOffset.X) < INERTIAL_BOTTOM_BORDER &&
					Mathf.Abs(lastSwipeOffset.Y) < INERTIAL_BOTTOM_BORDER &&
					Mathf.Abs(lastSwipeOffset.Z) < INERTIAL_BOTTOM_BORDER)
				{
					// Clearing the field and the handle marks inertia as finished for Swipe and
					// SwipeEnd.
					_lastSwipeOffset = Vector3F.Zero;

					if (_cameraMonoBehaviour != null && _inertiaCoroutine != null)
					{
						_cameraMonoBehaviour.StopCoroutine(_inertiaCoroutine);
					}

					_inertiaCoroutine = null;
				}

				Position = Position + lastSwipeOffset;

				CheckPositionThresholds();

				jInertiaOnSwipeCamera.Dispatch(Position);

				yield return new WaitForSeconds(INERTIAL_LAG);
			}
		}

		/// <summary> Calculates min and max coordinates of camera </summary>
		/// <param name="cityMap"></param>
		private void CalculateCameraMinMaxBorders(ICityMap cityMap)
		{
			// Stores the map's grid and reads its four corner cells, whose GlobalPosition Y serves
			// as world Z. The grid needs at least one row and one column.
			CityGrid = cityMap.CityGrid;

			var xCoords = new List<float>();
			var zCoords = new List<float>();

			xCoords.Add(CityGrid[0][0].GlobalPosition.X);
			xCoords.Add(CityGrid[0][CityGrid.Width - 1].GlobalPosition.X);
			xCoords.Add(CityGrid[CityGrid.Height - 1][0].GlobalPosition.X);
			xCoords.Add(CityGrid[CityGrid.Height - 1][CityGrid.Width - 1].GlobalPosition.X);

			zCoords.Add(CityGrid[0][0].GlobalPosition.Y);
			zCoords.Add(CityGrid[0][CityGrid.Width - 1].GlobalPosition.Y);
			zCoords.Add(CityGrid[CityGrid.Height - 1][0].GlobalPosition.Y);
			zCoords.Add(CityGrid[CityGrid.Height - 1][CityGrid.Width - 1].GlobalPosition.Y);

			var groundOffsetFromTop = MapObjectGeometry.GetHeightOffset(CameraHeight, AngleDereees);

			// Each limit is a corner extreme minus the offset MapObjectGeometry.GetHeightOffset
			// returns for the current height and angle.
			MinPosX = xCoords.Min() - groundOffsetFromTop;
			MaxPosX = xCoords.Max() - groundOffsetFromTop;
			MinPosZ = zCoords.Min() - groundOffsetFromTop;
			MaxPosZ = zCoords.Max() - groundOffsetFromTop;
		}

		private void CheckPositionThresholds()
		{
			// Without bounds, the position stays unclamped.
			if (CameraBounds == null)
				return;

			// Position is shifted by the ground offset on X and Z, clamped there for the current
			// zoom, then shifted back; Y is kept.
			var groundOffset = GetGroundOffset();
			var clampedPosition = CameraBounds.ClampByBorders(new Vector3(Position.X + groundOffset, 0, Position.Z + groundOffset), CurrentZoom);

			Position = new Vector3F(clampedPosition.x - groundOffset, Position.Y, clampedPosition.z - groundOffset);
		}

		public void SwipeTo(Vector3F swipeDirection, CameraSwipeMode mode, float speed = -1, bool hardAutoSwipe = false)
		{
			// Sets the position outright rather than adding to it, then clamps it before telling
			// listeners where to move.
			Position = swipeDirection;
			CheckPositionThresholds();

			jSignalOnAutoSwipeCamera.Dispatch(Position, mode, speed, hardAutoSwipe);
		}

		public void SwipeTo(Vector2F swipePosition, CameraSwipeMode mode, float speed = -1, bool hardAutoSwipe = false)
		{
			// Subtracts the ground offset, undoing the shift in CheckPositionThresholds; the
			// input's Y becomes world Z, and the height comes from CameraHeight.
			var groundOffset = GetGroundOffset();
			var newPosition = new Vector3F(swipePosition.intX - groundOffset, CameraHeight, swipePosition.Y - groundOffset);

			SwipeTo(newPosition, mode, speed, hardAutoSwipe);
		}

		private float GetGroundOffset()
		{
			// Example: height 10 at 45° gives 10 / tan 45° = 10, then 10 / cos 45° / 2 ≈ 7.07,
			// applied equally to X and Z.
			var heightFromGround = CameraHeight / Mathf.Tan(AngleDereees * Mathf.Deg2Rad);
			var projectionFromAngle = heightFromGround / Mathf.Cos(Mathf.PI / 4) / 2;

			return projectionFromAngle;
		}

		public void AlignCamera(ICityMap cityMap, CameraAlignPosition align, CameraSwipeMode mode, float speed = -1)
		{
			// Borders are recomputed from the given map on every call, and Y stays as is. Center
			// takes midpoints, e.g. X limits 0 and 40 give 20; any other align keeps the current X
			// and Z.
			CalculateCameraMinMaxBorders(cityMap);

			var positionX = Position.X;
			var positionZ = Position.Z;
			var positionY = Position.Y;

			switch (align)
			{
				case CameraAlignPosition.Top:
					positionX = MaxPosZ;
					positionZ = MaxPosZ;
					break;
				case CameraAlignPosition.Left:
					positionX = MinPosZ;
					positionZ = MaxPosX;
					break;
				case CameraAlignPosition.Right:
					positionX = MaxPosZ;
					positionZ = MinPosX;
					break;
				case CameraAlignPosition.Bottom:
					positionX = MinPosX;
					positionZ = MinPosZ;
					break;
				case CameraAlignPosition.Center:
					positionX = (MinPosX + MaxPosX) / 2;
					positionZ = (MinPosZ + MaxPosZ) / 2;
					break;
			}

			SwipeTo(new Vector3F(positionX, positionY, positionZ), mode, speed);
		}

		#endregion

		/// <summary>
		/// When true, Swipe still cancels inertia but moves nothing, and SwipeEnd starts no
		/// inertia.
		/// </summary>
		public bool IsDragBlocked { get; set; }

		[PostConstruct]
		public void PostConstruct()
		{
			// Runs after injection because it uses the injected signals, routing drag, drag-end
			// and pinch input into Swipe, SwipeEnd and Zoom.
			jSignalCameraSwipe.AddListener(Swipe);
			jSignalOnSwipeEnd.AddListener(SwipeEnd);
			jSignalOnPinch.AddListener(Zoom);

			// Camera.main must exist when this runs.
			_cameraMonoBehaviour = Camera.main.GetComponent<MonoBehaviour>();
		}
	}
}
