/*
 * Routes taps on map objects and explicit show requests to the right building panel. Subclasses
 * name the map object type they handle. OnRegister wires three signals so that a locked-attention
 * tap, a map object tap and a show-panel request all end in ShowPanelForValidObject. For a
 * constructed object that has its road, it opens one of three repair panels when the object is a
 * locked building, or otherwise passes it to the subclass's OnActivate. It then flies the camera
 * to the building once the hard tutorial is complete. A show request also carries the
 * upgrade-arrow flag, which taps reset to off.
 */
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using UnityEngine;

namespace AllaVex.Engine.UI.Extensions
{
	/// <summary>
	/// Dispatched with the map object to show a panel for and whether its upgrade arrow should be
	/// on.
	/// </summary>
	public class SignalShowBuildignPanel : strange.extensions.signal.impl.Signal<IMapObject, bool>
	{
	}

	public class SignalOnBuldingLockedAttentionTap : strange.extensions.signal.impl.Signal<IMapObject>
	{
	}

	public abstract class BuildingPanelMediator :
		strange.extensions.mediation.impl.Mediator
	{
		[Inject]
		public SignalOnMapMovedUnderTouch jSignalOnMapMovedUnderTouch { get; set; }
		
		[Inject]
		public SingalSetActiveBuildingStatesAttentionView jSingalSetActiveBuildingStatesAttentionView { get; set; }

		[Inject]
		public SignalOnMapObjectViewTap jSignalOnMapObjectViewTap { get; set; }

		[Inject]
		public SignalShowBuildignPanel jSignalShowBuildignPanel { get; set; }
		
		[Inject]
		public SignalOnBuldingLockedAttentionTap jSignalOnBuldingLockedAttentionTap { get; set; }

		[Inject]
		public IHardTutorial jHardTutorial { get; set; }

		[Inject]
		public ICamera jCamera { get; set; }

		[Inject]
		public IDebug jDebug { get; set; }

		[Inject]
		public IGameManager jGameManager { get; set; }

		/// <summary>
		/// Object whose panel was last requested; GetBuildingPosition reads it, so it must be set
		/// before focusing.
		/// </summary>
		protected IMapObject CurrentModel;
		
		protected bool UpgradeArrowSwitchOn { get; set; }
		
		public override void OnRegister()
		{
			base.OnRegister();
			jSignalOnBuldingLockedAttentionTap.AddListener(ShowPanelForValidObject);
			jSignalOnMapObjectViewTap.AddListener(OnTapMapObjectView);
			jSignalShowBuildignPanel.AddListener(ShowPanelFromSignal);
		}

		/// <summary>
		/// Stores the arrow flag before the shared path, so it is already set when OnActivate runs.
		/// </summary>
		private void ShowPanelFromSignal(IMapObject mapObject, bool showUpgradeArrow)
		{
			UpgradeArrowSwitchOn = showUpgradeArrow;
			ShowPanelForValidObject(mapObject);
		}

		public abstract MapObjectintTypes TargetMapObjectTypeOfPanel { get; }
		
		protected virtual void ShowPanelForValidObject(IMapObject mapObject)
		{
			// Null objects and objects of another type are ignored, so each subclass reacts only
			// to its own type although every one subscribes to the same signals.
			if (mapObject != null && mapObject.MapObjectType == TargetMapObjectTypeOfPanel)
			{
				CurrentModel = mapObject;

				if (CurrentModel.IsConstructed)
				{
					// Needs either no road requirement or a connection to the general road;
					// otherwise no panel opens, but the camera still focuses below.
					if (!CurrentModel.IsNeedRoad || CurrentModel.IsConnectedToGeneralRoad)
					{
						jSingalSetActiveBuildingStatesAttentionView.Dispatch(true);
						var repairMapObject = CurrentModel as IMapBuilding;
						if (repairMapObject != null && repairMapObject.IsLocked)
						{
							// Tries the picture panel first, then the animated HQ panel, and falls
							// back to the generic repair panel. Each Init returns false for types
							// outside its list or once the unlock level is reached, so this order
							// decides which panel wins when a type is in both lists.
							var soonPanel = UIManager.GetPanel<RepairBuildingSoonPanel>();
							var HQPanel = UIManager.GetPanel<RepairHQBuildingPanel>();
							if (soonPanel.Init(repairMapObject))
							{
								soonPanel.Show();
							}
							else if (HQPanel.Init(repairMapObject))
							{
								HQPanel.Show();
							}
							else
							{
								var repairBuildingPanel = UIManager.GetPanel<RepairBuildingPanel>();
								repairBuildingPanel.Init(repairMapObject);
								repairBuildingPanel.Show();
							}
						}
						else
						{
							OnActivate(CurrentModel);
						}
					}
				}
				
				// Runs for every object of the target type, including unconstructed ones and ones
				// for which no panel opened.
				FocusOnBuilding();
			}
		}

		protected virtual void OnTapMapObjectView(MapObjectView tapped)
		{
			// The tutorial can block panels for the tapped view.
			if (!jHardTutorial.IsPanelShowApprovedByTutorial(tapped))
			{
				return;
			}

			if (tapped.SelectComponent != null)
			{
				// Taps on an already selected object, or on views without a select component, open
				// nothing; a tap always shows the panel with the arrow off.
				if (!tapped.SelectComponent.IsSelected)
				{
					UpgradeArrowSwitchOn = false;
					ShowPanelForValidObject(tapped.MapObjectModel);
				}
			}
		}


		protected virtual void OnDeactivate()
		{
			
		}


		/// <summary>
		/// Hook that forwards to OnDeactivate; the panel argument is not used here.
		/// </summary>
		protected virtual void DeselectObject(UIPanelView panel)
		{
			OnDeactivate();
		}
		
		protected virtual void FocusOnBuilding()
		{
			// No camera movement while the hard tutorial is unfinished.
			if (!jHardTutorial.IsTutorialCompleted)
			{
				return;	
			}
			
			var cameraCurrentZoom = jCamera.CurrentZoom;
			// When zoomed to half the range or more, the camera zooms to the midpoint of min and
			// max, so min 10 and max 30 give 20; below half, the current zoom is kept.
			if (jCamera.CurrentZoomPercent >= 0.5f)
			{
				cameraCurrentZoom = Mathf.Lerp(jCamera.MinZoom, jCamera.MaxZoom, 0.5f);
			}
			
			jCamera.ZoomTo(GetBuildingPosition(), CameraSwipeMode.Fly, cameraCurrentZoom);

			jSignalOnMapMovedUnderTouch.Dispatch();
		}
		
		protected virtual Vector2F GetBuildingPosition()
		{
			// The target is the object's far corner cell, MapPosition + Dimensions - (1,1), offset
			// by the sector map view's world x and z. Example: position (4,6) with size (2,3) on a
			// view at x 100, z 50 gives (105,58).
			var cityMapView = jGameManager.GetMapView(CurrentModel.SectorId);
			return CurrentModel.MapPosition + CurrentModel.Dimensions - Vector2F.one +
			       new Vector2F(cityMapView.transform.position.x, cityMapView.transform.position.z);
		}

		protected abstract void OnActivate(IMapObject mapObject);
	}
}
