/*
 * Moves the Unity camera's transform and orthographic size, clamping every move so the viewed
 * ground stays inside CameraBounds. Auto swipe and auto zoom run as coroutines that ease toward a
 * target each frame and report progress and completion through signals. A zero destination or zero
 * zoom distance means no auto action is running. While one runs, new requests are ignored unless
 * the hard flag is set. After the preloader cloud starts hiding, and only once the tutorial is
 * completed, the camera flies out to maximum zoom and then zooms back in after a timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UtilitesEngine;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using AllaVex.Engine.UI.UIAnimations;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.StrangeIoC;
using UnityEngine;


using Camera = UnityEngine.Camera;
namespace AllaVex.Engine.BuildingSystem.CityCamera
{
	public class CameraView : AViewMediator
	{
		[Inject]
		public ICamera jGameCamera { get; set; }

		[Inject]
		public ITimerManager jTimerManager { get; set; }
		
		[Inject]
		public IHardTutorial jHardTutorial { get; set; }
		
		[Inject]
		public SignalPreloaderCloudHideStarted jSignalPreloaderCloudHideStarted { get; set; }
		
		[Inject]
		public SignalCameraIgnoreStartZoomOnce jSignalCameraIgnoreStartZoomOnce { get; set; }
		
		[Inject]
		public SignalOnCameraAutoSwipe jSignalOnCameraAutoSwipe { get; set; }
		
		[Inject]
		public SignalOnCameraAutoSwipeEnded jSignalOnCameraAutoSwipeEnded { get; set; }
		
		[Inject]
		public SignalOnCameraAutoZoom jSignalOnCameraAutoZoom { get; set; }
		
		[Inject]
		public SignalOnCameraAutoZoomEnded jSignalOnCameraAutoZoomEnded { get; set; }

		/// <summary>
		/// CameraMediator picks an entry by sector id from this list, and the first entry is the
		/// fallback.
		/// </summary>
		public List<SectorSettings> SectorSettingses = new List<SectorSettings>();

		public CameraBounds CameraBounds;

		public List<ParticleSystem> FireworksEffectsList;
		
		public CanvasObjectFlyEffect CloudAnimation;

		[Serializable]
		public class SectorSettings
		{
			public int SectorId;
			public CameraBounds CameraBounds;
			
			public float MinZoom;
			public float MaxZoom = 5f;
			public float ZoomSensitivity = 0.5f;
			public float SwipeSensitivityMax = 5f;
			public float SwipeSensitivityMin = 1f;
		}
		
		[SerializeField]
		private float autoZoomSpeed = 10f;
		[SerializeField]
		private float autoSwipeSpeed = 11.5f;

		/// <summary>
		/// A negative value means the serialized default speed is used. Auto requests pass -1
		/// unless they give a speed.
		/// </summary>
		private float _customAutoZoomSpeed = -1f;
		private float _customAutoSwipeSpeed = -1f;
		/// <summary>
		/// Vector3.zero marks that no auto swipe is in progress. It is reset when a swipe finishes
		/// or is stopped.
		/// </summary>
		private Vector3 _cameraDestanation = Vector3.zero;
		/// <summary>
		/// Zero marks that no auto zoom is in progress. It is reset when a zoom finishes or is
		/// stopped.
		/// </summary>
		private float _cameraZoomDistance;
		private Camera _camera;
		private CacheMonobehavior _cacheMonobehavior;
		private Vector2F _defaultCameraPos = new Vector2F(10, 16);
		private Coroutine _currentZoomRutine = null;
		private Coroutine _currentSwipeRoutine = null;
		private ITimer _timer;
		/// <summary>
		/// Set by SignalCameraIgnoreStartZoomOnce and cleared by the next StartCameraZoomInTimer
		/// that gets past the tutorial check.
		/// </summary>
		private bool _igonreStartZoomOnce = false;

		public CacheMonobehavior CacheMonobehavior
		{
			get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
		}

		protected override void PreRegister()
		{
			// The cached Camera is used by pinching, clamping and zoom coroutines, so it must be
			// set before any of them run.
			_camera = GetComponent<Camera>();
		}

		protected override void OnRegister()
		{
			jSignalPreloaderCloudHideStarted.AddListener(StartCameraZoomInTimer);
			jSignalCameraIgnoreStartZoomOnce.AddListener(OnIngoreStartZoom);
		}

		protected override void OnRemove()
		{
			jSignalPreloaderCloudHideStarted.RemoveListener(StartCameraZoomInTimer);
			jSignalCameraIgnoreStartZoomOnce.RemoveListener(OnIngoreStartZoom);
		}

		private void OnIngoreStartZoom()
		{
			_igonreStartZoomOnce = true;
		}

		public void OnSwipe(Vector3 position)
		{
			CacheMonobehavior.CachedTransform.position = position;

			CheckPositionThresholds();
		}

		public void OnPinch(float cameraDistance)
		{
			_camera.orthographicSize = cameraDistance;

			CheckPositionThresholds();
		}

		public void OnAutoZoom(float cameraDistance, float speed = -1f, bool hardChangeDistance = false)
		{
			// && binds tighter than ||, so the request returns when a zoom is running and is not
			// hard, or when the size already equals the target. Example: a zoom to 3 is running,
			// and a non-hard request for 4 is dropped.
			if (_cameraZoomDistance != 0 &&  !hardChangeDistance || _camera.orthographicSize == cameraDistance)
			{
				return;
			}

			_customAutoZoomSpeed = speed;	
			_cameraZoomDistance = cameraDistance;

			// Stops any earlier zoom coroutine so two coroutines never drive the size at once.
			if (_currentZoomRutine != null)
			{
				StopCoroutine(_currentZoomRutine);
			}

			_currentZoomRutine = StartCoroutine(ZoomCamera());
		}

		/// <summary>
		/// Shifts the camera position by the ground offset on x and z to get the viewed ground
		/// point. It clamps that point using the orthographic size, then shifts back while keeping
		/// the original height.
		/// </summary>
		private void CheckPositionThresholds()
		{
			var groundOffset = this.GetGroundOffset();

			var position = new Vector3(CacheMonobehavior.CachedTransform.position.x + groundOffset, 0, CacheMonobehavior.CachedTransform.position.z + groundOffset);
			var clampedPosition = this.CameraBounds.ClampByBorders(position, _camera.orthographicSize);
			CacheMonobehavior.CachedTransform.position = new Vector3(clampedPosition.x - groundOffset, CacheMonobehavior.CachedTransform.position.y,
				clampedPosition.z - groundOffset);
		}

		private float GetGroundOffset()
		{
			// Horizontal reach is height / tan(pitch), then divided by cos 45° and halved.
			// Example: height 10 at 45° gives 10 / 1 = 10, then 14.14, then 7.07.
			var hyp = CacheMonobehavior.CachedTransform.position.y / Mathf.Tan(CacheMonobehavior.CachedTransform.eulerAngles.x * Mathf.Deg2Rad);
			return hyp / Mathf.Cos(Mathf.PI / 4) / 2f;
		}

		private IEnumerator ZoomCamera()
		{
			// Sizes are compared rounded to two decimals, because Lerp only approaches the target.
			// Example: size 5, target 3, speed 10 and dt 0.016 give t = 0.16 and a new size of
			// 4.68.
			while (Math.Round(_camera.orthographicSize,2) != Math.Round(_cameraZoomDistance,2))
			{
				OnPinch(Mathf.Lerp(_camera.orthographicSize, _cameraZoomDistance, (_customAutoZoomSpeed < 0 ? autoZoomSpeed : _customAutoZoomSpeed) * TimeOptimizator.DeltaTime));
				jSignalOnCameraAutoZoom.Dispatch();
				yield return null;
			}

			// Clearing the distance lets the next OnAutoZoom through without the hard flag.
			_cameraZoomDistance = 0f;
			jSignalOnCameraAutoZoomEnded.Dispatch();
		}

		public void OnAutoSwipe(Vector3 position, CameraSwipeMode mode, float speed = -1f, bool hardChangeDestanation = false)
		{
			if (_cameraDestanation != Vector3.zero && !hardChangeDestanation)
			{
				return;
			}

			// A jump moves at once and dispatches the end signal without starting a coroutine or
			// storing a destination.
			if (mode == CameraSwipeMode.Jump)
			{
				OnSwipe(position);
				jSignalOnCameraAutoSwipeEnded.Dispatch();
				return;
			}
			
			_customAutoSwipeSpeed = speed;
			_cameraDestanation = position;

			if (_currentSwipeRoutine != null)
			{
				StopCoroutine(_currentSwipeRoutine);
			}

			_currentSwipeRoutine = StartCoroutine(SwipeCamera());
		}

		/// <summary>
		/// Both markers are reset so later auto requests are accepted. The model receives the
		/// view's current position so that both agree where motion stopped.
		/// </summary>
		public void StopAutoActions()
		{
			if (_currentZoomRutine != null)
			{
				StopCoroutine(_currentZoomRutine);
			}

			if (_currentSwipeRoutine != null)
			{
				StopCoroutine(_currentSwipeRoutine);
			}

			_cameraZoomDistance = 0f;
			_cameraDestanation = Vector3.zero;
			jGameCamera.Position = CacheMonobehavior.CachedTransform.position.ToVector3F();
		}

		private IEnumerator SwipeCamera()
		{
			// The distance is measured in 3D, including height, while only x and z are eased.
			var distance = Vector3.Distance(CacheMonobehavior.CachedTransform.position, _cameraDestanation);
			while (distance > 0.1f)
			{
				var x = CacheMonobehavior.CachedTransform.position.x;
				var z = CacheMonobehavior.CachedTransform.position.z;
				// The Lerp factor is the frame time times the custom or default speed. Example: dt
				// 0.02 at the default 11.5 moves 23% of the remaining gap each frame.
				var speed = TimeOptimizator.DeltaTime * (_customAutoSwipeSpeed < 0 ? autoSwipeSpeed : _customAutoSwipeSpeed);
				
				if (x != _cameraDestanation.x)
				{
					x = Mathf.Lerp(x, _cameraDestanation.x, speed);
				}

				if (z != _cameraDestanation.z)
				{
					z = Mathf.Lerp(z, _cameraDestanation.z, speed);
				}

				OnSwipe(new Vector3(x, CacheMonobehavior.CachedTransform.position.y, z));
				distance = Vector3.Distance(CacheMonobehavior.CachedTransform.position, _cameraDestanation);

				jSignalOnCameraAutoSwipe.Dispatch();
				yield return null;
			}

			// Snaps to the exact destination, still clamped through OnSwipe, once the gap drops to
			// 0.1 or less.
			OnSwipe(_cameraDestanation);
			_cameraDestanation = Vector3.zero;
			jSignalOnCameraAutoSwipeEnded.Dispatch();
		}

		private void StartCameraZoomInTimer()
		{
			// Before the tutorial is completed, no start zoom happens and the ignore-once flag is
			// left untouched.
			if (!jHardTutorial.IsTutorialCompleted)
			{
				return;
			}
			
			if (_igonreStartZoomOnce)
			{
				_igonreStartZoomOnce = false;
				return;
			}
			
			// Cancels a pending zoom-in so repeated cloud signals do not queue several zoom-ins.
			if (_timer != null)
			{
				_timer.CancelTimeout();
			}
			
			// The cloud flight time is 1 / Speed. The zoom-in fires at 40% of it. Example: Speed 2
			// gives 0.5 s and a 0.2 s delay.
			var deltaCloudFly = (1 / CloudAnimation.Speed);

			jGameCamera.ZoomTo(_defaultCameraPos, CameraSwipeMode.Fly, jGameCamera.MaxZoom, 1000f, false);

			// The timer is created once and then restarted on later calls.
			if (_timer == null)
			{
				_timer = jTimerManager.SetTimeout(deltaCloudFly * 0.4f, OnReadyToZoomIn, false);
			}
			else
			{
				_timer.StartTimeout(deltaCloudFly * 0.4f, OnReadyToZoomIn, false);
			}
		}

		private void OnReadyToZoomIn()
		{
			// Targets the middle of the zoom range. Example: MinZoom 2 and MaxZoom 8 give 2 + 6 *
			// 0.5 = 5.
			var zoomToPercent = 0.5f;
			var zoomTo = jGameCamera.MinZoom + (jGameCamera.MaxZoom - jGameCamera.MinZoom) * zoomToPercent;
			
			jGameCamera.ZoomTo(_defaultCameraPos, CameraSwipeMode.Fly, zoomTo, 1f, true);
		}
	}
}
