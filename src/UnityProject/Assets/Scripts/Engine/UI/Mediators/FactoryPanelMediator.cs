/*
 * Drives a factory info panel. Activating a factory collects every functional factory in the same
 * sector so the panel's arrows can cycle through them. It then initializes the view with the
 * chosen factory, plays its open sound, focuses on the building and shows the panel. OnRegister
 * wires the injected signals either to refresh the panel's content or to hide it. Hiding is
 * skipped while the current building's view is missing or in build mode. The upgrade-arrow hint
 * waits for any active preloader clouds to hide.
 */
using System.Collections.Generic;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.SoundManager;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.UI.Extensions;
using Assets.Scripts.Engine.UI.Views.Hud;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Extensions;
using AllaVex.Engine.UI.Views.FactoryPanelView;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using UnityEngine;

namespace AllaVex.Engine.UI.Mediators
{
	public class FactoryPanelMediator : BuildingPanelMediator
	{
		private Assets.LanraRa.Utilities.CacheMonobehavior _cacheMonobehavior;
		/// <summary>
		/// Position of the displayed factory in _factoriesOnMap, recomputed from the activated
		/// object's MapID only when more than one factory exists.
		/// </summary>
		private int                                        _currentFactoryIndex;

		/// <summary>
		/// Rebuilt on every OnActivate, so it holds only functional factories of the current
		/// sector.
		/// </summary>
		List<IFactoryObject> _factoriesOnMap = new List<IFactoryObject>();

		[Inject]
		public virtual FactoryShipSlotSignal jFactoryShipSlotSignal { get; set; }

		[Inject]
		public SignalOnGroundTap jSignalOnGroundTap { get; set; }

		[Inject]
		public SignalOnLockedSubSectorTap jSignalOnLockedSubSectorTap { get; set; }

		[Inject]
		public virtual SignalFactorySlotUnlocked jSignalFactorySlotUnlocked { get; set; }


		[Inject]
		public SignalFactoryProduceSlotStarted jSignalOnFactoryProduceSlotStarted { get; set; }

		[Inject]
		public SignalFactoryProduceSlotFinished jSignalOnFactoryProduceSlotFinished { get; set; }

		[Inject]
		public SignalCameraSwipe jSignalOnSwipeCamera { get; set; }

		[Inject]
		public OnPlayerTooltipClickSignal jOnPlayerTooltipClickSignal { get; set; }

		[Inject]
		public SignalPreloaderCloudHideEnded jSignalPreloaderCloudHideEnded { get; set; }

		[Inject]
		public FactoryPanelView jView { get; set; }

		[Inject]
		public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState { get; set; }

		[Inject]
		public ISoundManager jSoundManager { get; set; }

		[Inject]
		public SignalPreloaderCloudShowEnded SignalPreloaderCloudShowEnded { get; set; }

		[Inject]
		public IUIManager jUiManager { get; set; }

		public CacheMonobehavior CacheMonobehavior
		{
			// Created lazily on first access and reused afterwards.
			get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
		}

		protected override void OnTapMapObjectView(MapObjectView tapped)
		{
			// Only factory views open this panel; other taps stop here before the base handler
			// runs.
			if (tapped is FactoryMapObjectView == false)
				return;

			// Set before delegating, so the flag is already in place when the panel shows.
			jView.CollectProductsOnShow = true;

			base.OnTapMapObjectView(tapped);
		}

		public void Switch(bool forward)
		{
			// With zero or one factory there is nothing to cycle, matching the arrow buttons being
			// non-interactable then.
			if (_factoriesOnMap.Count < 2)
				return;

			if (forward)
			{
				_currentFactoryIndex++;

				// Wraps around: with three factories, forward from index 2 goes to 0, and backward
				// from 0 goes to 2.
				if (_currentFactoryIndex >= _factoriesOnMap.Count)
				{
					_currentFactoryIndex = 0;
				}
			}
			else
			{
				_currentFactoryIndex--;

				if (_currentFactoryIndex < 0)
				{
					_currentFactoryIndex = _factoriesOnMap.Count - 1;
				}
			}

			CurrentModel = _factoriesOnMap[_currentFactoryIndex];

			// OnActivate rebuilds the list and re-finds the index from the new model's MapID.
			OnActivate(CurrentModel);
		}

		public override void OnRegister()
		{
			base.OnRegister();
			jView.Mediator = this;
			jView.SignalOnClose.AddListener(() => { jView.Hide(); });
			// Slot changes, unlocks and production start or finish all refresh the whole panel,
			// whatever object their arguments name.
			jFactoryShipSlotSignal.AddListener(
				(mapId, slotId) => { jView.UpdatePanel(); }
			);
			jSignalFactorySlotUnlocked.AddListener(
				() => { jView.UpdatePanel(); }
			);
			jSignalOnFactoryProduceSlotStarted.AddListener(
				(madID) => { jView.UpdatePanel(); }
			);
			jSignalOnFactoryProduceSlotFinished.AddListener(
				(o) => { jView.UpdatePanel(); }
			);
			jSignalOnSwipeCamera.AddListener(HideWindow);
			// HideWindow ignores its vector, so taps pass Vector3F.Zero to share the swipe
			// handler.
			jSignalOnGroundTap.AddListener(() => HideWindow(Vector3F.Zero));
			jSignalOnLockedSubSectorTap.AddListener(
				(view) => HideWindow(Vector3F.Zero)
			);
			jView.OnProductClickSignal.AddListener(PlayProductSound);
			jSignalOnConstructControllerChangeState.AddListener(
				(b) => { jView.Hide(); }
			);
			jOnPlayerTooltipClickSignal.AddListener(() => { jView.Hide(); });

			SignalPreloaderCloudShowEnded.AddListener(() => { jView.Hide(); });
			// The hint is deferred here when activation happened while preloader clouds were
			// active.
			jSignalPreloaderCloudHideEnded.AddListener(ShowUpgradeArrowHint);
		}

		void ShowUpgradeArrowHint()
		{
			// The flag is cleared on use, so the arrow is enabled once each time the flag is set.
			if (UpgradeArrowSwitchOn)
			{
				UpgradeArrowSwitchOn = false;
				jView.EnableUpgradeArrow();
			}
		}

		void HideWindow(Vector3F vec)
		{
			// With no current model the panel hides unconditionally.
			if (CurrentModel != null)
			{
				CityMapView mapView = jGameManager.GetMapView(CurrentModel.SectorId);
				MapObjectView mapObjectById = mapView.GetMapObjectById(CurrentModel.MapID);

				// Keeps the panel open while the building's view is missing or in build mode.
				if (mapObjectById == null || mapObjectById.ConstructionController.IsBuildModeEnabled)
				{
					return;
				}
			}

			jView.OnSwipe();
			OnDeactivate();
		}

		void CurrentBuildingChanged(Id<IMapObject> mapId)
		{
			// Ignores changes that concern a building other than the one displayed.
			if (CurrentModel != null && CurrentModel.MapID == mapId)
			{
				IFactoryObject model = CurrentModel as IFactoryObject;
				if (model != null)
				{
					if (model.OpenPopupSound != null)
					{
						var sound = jSoundManager.LoadSfx(model.OpenPopupSound);
						// LoadSfx may return null; the sound plays only when it loaded.
						if(sound != null)
							jSoundManager.PlaySfx(sound);
					}

					jView.Init(model);
				}

				// Focusing happens even when the model is not a factory.
				FocusOnBuilding();
			}
		}

		public override MapObjectintTypes TargetMapObjectTypeOfPanel
		{
			get { return MapObjectintTypes.Factory; }
		}

		protected override void OnActivate(IMapObject mapObject)
		{

			// Paired with the false dispatch in OnDeactivate.
			jSingalSetActiveBuildingStatesAttentionView.Dispatch(true);

			_factoriesOnMap.Clear();
			var map = jGameManager.GetMap(mapObject.SectorId);
			foreach (var obj in map.MapObjects)
			{

				var factory = obj as IFactoryObject;
				if (factory != null && factory.IsFunctional())
				{
					_factoriesOnMap.Add(factory);
				}
			}

			jView.LeftArrowButton.interactable = _factoriesOnMap.Count > 1;
			jView.RightArrowButton.interactable = _factoriesOnMap.Count > 1;

			// If the activated factory is not found, the index keeps its previous value.
			if (_factoriesOnMap.Count > 1)
			{
				for (int i = 0; i < _factoriesOnMap.Count; i++)
				{
					if (_factoriesOnMap[i].MapID == mapObject.MapID)
					{
						_currentFactoryIndex = i;
						break;
					}
				}
			}

			IFactoryObject model = mapObject as IFactoryObject;
			// Checked after the list is rebuilt, so the arrows already reflect the map when a
			// non-functional object closes the panel.
			if (model == null || !model.IsFunctional())
			{
				HideWindow(Vector3F.Zero);
				return;
			}

			CurrentBuildingChanged(mapObject.MapID);

			// While clouds are active, the hint waits for SignalPreloaderCloudHideEnded.
			if (!jUiManager.IsPreloaderCloudsActive)
			{
				ShowUpgradeArrowHint();
			}
			jView.Show();
		}

		protected override void OnDeactivate()
		{
			// Returning early for a hidden view avoids repeating the false dispatch.
			if (jView.Visible == false)
				return;

			jSingalSetActiveBuildingStatesAttentionView.Dispatch(false);
			jView.Hide();
		}

		void PlayProductSound()
		{
			// Uses the view's click sound, not a sound from the factory model.
			jSoundManager.PlaySfx(jView.ProductClickSound);
		}
	}
}
