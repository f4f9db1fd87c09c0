/*
 * Connects the camera view to the game-logic camera model through signals. Swipe, inertia, zoom
 * and auto-motion signals carry positions and zoom values into the view, and a manual swipe or
 * zoom stops any automatic motion. When the map initializes, the sector's settings are copied into
 * both view and model. The model is then seeded from the view's transform and Unity camera and
 * aligned to the map centre with a jump.
 */
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.Common.Controllers.Signals;
using strange.extensions.mediation.impl;

namespace AllaVex.Engine.BuildingSystem.CityCamera
{
	public class CameraMediator : Mediator
	{
		[Inject]
		public CameraView View { get; set; }

		[Inject]
		public ICamera Camera { get; set; }

		[Inject]
		public IInputController InputController { get; set; }

		[Inject]
		public SignalOnInitMap jSignalOnInitMap { get; set; }
		
		[Inject]
		public ZoomCameraSignal jSignalOnZoomCamera { get; set; }

		[Inject]
		public SignalOnCameraSwiped jSignalOnSwipeCamera { get; set; }

		[Inject]
		public InertiaCameraSignal jSignalOnInertiaCamera { get; set; }

		[Inject]
		public SignalOnManualSwipeOrZoom jSignalOnManualSwipeOrZoom { get; set; }

		[Inject]
		public SignalOnAutoSwipeCamera jSignalOnAutoSwipeCamera { get; set; }

		[Inject]
		public SignalOnAutoZoomCamera jSignalOnAutoZoomCamera { get; set; }

		[Inject]
		public SignalOnFireworksStart jSignalOnFireworksStart { get; set; }
		
		public override void OnRegister()
		{
			base.OnRegister();

			jSignalOnZoomCamera.AddListener(OnZoom);
			jSignalOnSwipeCamera.AddListener(OnSwipe);
			jSignalOnInertiaCamera.AddListener(OnInertia);
			jSignalOnAutoSwipeCamera.AddListener(OnAutoCameraSwipe);
			jSignalOnAutoZoomCamera.AddListener(OnAutoZoom);
			jSignalOnManualSwipeOrZoom.AddListener(OnManualSwipeOrZoom);
			jSignalOnInitMap.AddListener(InitializeCamera);
			jSignalOnFireworksStart.AddListener(StartFireworks);
		}

		private void StartFireworks()
		{
			foreach (var fireworkEffect in View.FireworksEffectsList)
			{
				fireworkEffect.Play();
			}
		}

		/// <summary>
		/// Bounds go to both the view, which clamps the transform, and the model. AlignCamera runs
		/// last, once bounds, sensitivities, position, angle and zoom limits are already in the
		/// model.
		/// </summary>
		private void InitializeCamera(AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api.ICityMap map)
		{
			var sectorSettings = GetSectorSettings(map.BusinessSectorId);

			View.CameraBounds = sectorSettings.CameraBounds;
			Camera.CameraBounds = sectorSettings.CameraBounds;

			Camera.SwipeSensitivityMax = sectorSettings.SwipeSensitivityMax;
			Camera.SwipeSensitivityMin = sectorSettings.SwipeSensitivityMin;

			var viewPos = View.transform.position.ToVector3F();

			Camera.Position = viewPos;
			Camera.CameraHeight = viewPos.Y;
			Camera.AngleDereees = View.transform.eulerAngles.x;
			

			// Reads the starting zoom from the orthographic size, so the view's object must carry
			// a Unity Camera component.
			Camera.CurrentZoom = View.GetComponent<UnityEngine.Camera>().orthographicSize;
			Camera.ZoomSensitivity = sectorSettings.ZoomSensitivity;
			Camera.MinZoom = sectorSettings.MinZoom;
			Camera.MaxZoom = sectorSettings.MaxZoom;

			Camera.AlignCamera(map, CameraAlignPosition.Center, CameraSwipeMode.Jump);
		}


		/// <summary>
		/// Throws when no settings are configured. Otherwise it returns the entry whose SectorId
		/// matches, or else the first entry. Example: entries for sectors 1 and 2 and a map in
		/// sector 3 give sector 1's settings.
		/// </summary>
		private CameraView.SectorSettings GetSectorSettings(Id<IBusinessSector> sectorId)
		{
			if (View.SectorSettingses.Count == 0)
			{
				throw new System.Exception("Camera settings is empty!");
			}

			// The int SectorId is widened to long before being cast to the id type so it can be
			// compared with the map's sector id.
			var settings = View.SectorSettingses.Find((curr) => (Id<IBusinessSector>) (long) curr.SectorId == sectorId);
			if (settings == null)
			{
				return View.SectorSettingses[0];
			}
			
			return settings;
		}

		private void OnSwipe(Vector3F position)
		{
			View.OnSwipe(position.ToVector3());
		}

		/// <summary>
		/// Inertia moves take the same view path as swipes, so they are clamped to the bounds the
		/// same way.
		/// </summary>
		private void OnInertia(Vector3F position)
		{
			View.OnSwipe(position.ToVector3());
		}

		private void OnAutoCameraSwipe(Vector3F position, CameraSwipeMode mode, float speed = -1f, bool hardChangeDistance = false)
		{
			View.OnAutoSwipe(position.ToVector3(), mode, speed, hardChangeDistance);
		}

		private void OnZoom(float currentZoom)
		{
			View.OnPinch(currentZoom);
		}

		private void OnAutoZoom(float currentZoom, float speed = -1f, bool hardChangeDistance = false)
		{
			View.OnAutoZoom(currentZoom, speed, hardChangeDistance);
		}

		/// <summary>
		/// Manual input cancels running auto swipe and auto zoom coroutines and resyncs the model
		/// position.
		/// </summary>
		private void OnManualSwipeOrZoom()
		{
			View.StopAutoActions();
		}
	}
}
