/*
 * Drives the mine info panel for the selected mine on the city map. When a functional mine is
 * activated, it gathers every functional mine in that sector into a list, remembers the active
 * mine's position in it, and initializes the view with that mine. It then plays the mine's opening
 * sound, focuses the camera and shows the panel. Mine slot signals redraw the panel, while camera,
 * ground, preloader and tooltip signals close or hide it. Switch steps through the cached list and
 * re-enters OnActivate, so the list and index are shared state rebuilt on each activation.
 */
namespace Assets.Scripts.Engine.UI.Extensions.MapObjects.Mines {
    using System.Collections.Generic;
    using Assets.LanraRa.SoundManager;
    using Assets.LanraRa.Utilities;
    using Assets.LanraRa.Input.InputController;
    using Assets.Scripts.Engine.BuildingSystem.CityMap;
    using Assets.Scripts.Engine.BuildingSystem.MapObjects;
    using Assets.Scripts.Engine.UI.Views.Hud;
    using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers;
    using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.Mines;
    using AllaVex.Engine.UI;
    using AllaVex.Engine.UI.Extensions;
    using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
    using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
    using AllaVex.GameLogic.MinePanel;
    using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
    using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
    using UnityEngine;
    using UnityEngine.UI;

    public class MinePanelMediator : BuildingPanelMediator {
        private CacheMonobehavior _cacheMonobehavior;
        /// <summary>
        /// Position of the shown mine inside _minesOnMap. It is only updated when the list holds
        /// two or more mines.
        /// </summary>
        private int _currentMineIndex;
        /// <summary>
        /// Functional mines in the sector of the last activated object, cleared and refilled by
        /// every OnActivate.
        /// </summary>
        private readonly List<IMineObject> _minesOnMap = new List<IMineObject>();

        #region Injects
        [Inject]
        public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState { get; set; }

        [Inject]
        public MinePanelView jView { get; set; }

        [Inject]
        public ISoundManager jSoundManager { get; set; }

        [Inject]
        public ICamera jGameCamera { get; set; }

        [Inject]
        public OnPlayerTooltipClickSignal jOnPlayerTooltipClickSignal { get; set; }

        [Inject]
        public SignalPreloaderCloudHideEnded jSignalPreloaderCloudHideEnded { get; set; }

        [Inject]
        public IUIManager jUiManager { get; set; }

        [Inject]
        public SignalCameraSwipe jSignalOnSwipeCamera { get; set; }

        [Inject]
        public SignalOnGroundTap jSignalOnGroundTap { get; set; }

        [Inject]
        public SignalMineShipSlot jSignalMineShipSlot { get; set; }

        [Inject]
        public SignalMineSlotUnlocked jSignalMineSlotUnlocked { get; set; }

        [Inject]
        public SignalOnMineProduceSlotStarted jSignalOnMineProduceSlotStarted { get; set; }

        [Inject]
        public SignalOnMineProduceSlotFinished jSignalOnMineProduceSlotFinished { get; set; }

        [Inject]
        public ShowPreloaderSignal jShowPreloaderSignal { get; set; }
        #endregion

        public CacheMonobehavior CacheMonobehavior {
            get {
                // Created on first access with this mediator and reused afterwards.
                return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this));
            }
        }

        public override MapObjectintTypes TargetMapObjectTypeOfPanel {
            get { return MapObjectintTypes.Mine; }
        }

        public override void OnRegister() {
            base.OnRegister();
            jView.Mediator = this;

            // The four mine slot signals all redraw the panel through UpdatePanel(null) and ignore
            // their arguments.
            jSignalMineShipSlot.AddListener((mapId, slotId) => {
                jView.UpdatePanel(null);
            });

            jSignalMineSlotUnlocked.AddListener(() => {
                jView.UpdatePanel(null);
            });

            jSignalOnMineProduceSlotStarted.AddListener((madId) => {
                jView.UpdatePanel(null);
            });

            jSignalOnMineProduceSlotFinished.AddListener((o) => {
                jView.UpdatePanel(null);
            });

            // Swipe, ground tap and preloader display close the panel and deselect the object.
            // Construct state changes and tooltip clicks only hide the view, without deselecting.
            jSignalOnSwipeCamera.AddListener(HideWindow);
            jSignalOnGroundTap.AddListener(() => { HideWindow(Vector3F.Zero); });
            jView.OnProductClickSignal.AddListener(PlayProductSound);
            jSignalOnConstructControllerChangeState.AddListener((b) => jView.Hide());
            jShowPreloaderSignal.AddListener((steps, type) => { HideWindow(Vector3F.Zero); });
            jOnPlayerTooltipClickSignal.AddListener(() => { jView.Hide(); });

            // If preloader clouds were up at activation, the upgrade arrow hint waits for this
            // signal.
            jSignalPreloaderCloudHideEnded.AddListener(ShowUpgradeArrowHint);
        }

        private void ShowUpgradeArrowHint() {
            // Works as a one-shot: clearing the flag stops the arrow from being enabled again
            // until the flag is set back to true.
            if (UpgradeArrowSwitchOn) {
                UpgradeArrowSwitchOn = false;
                jView.EnableUpgradeArrow();
            }
        }

        private void HideWindow(Vector3F vec) {
            // With a current model whose view is missing or in build mode, the window stays open.
            // With no current model, it always closes.
            if (CurrentModel != null) {
                CityMapView mapView = jGameManager.GetMapView(CurrentModel.SectorId);
                MapObjectView b = mapView.GetMapObjectById(CurrentModel.MapID);
                if (b == null || b.ConstructionController.IsBuildModeEnabled)
                    return;
            }
            jView.OnSwipe();
            DeselectObject(jView);
        }

        protected override void OnDeactivate() {
            // Returns early for an already hidden panel, so the attention state false dispatch
            // only follows a visible panel.
            if (!jView.Visible)
                return;
            jSingalSetActiveBuildingStatesAttentionView.Dispatch(false);
            jView.Hide();
        }

        protected override void OnTapMapObjectView(MapObjectView tapped) {
            // Taps on other map object views are ignored completely, and the base handler is not
            // called.
            if (!(tapped is AllaVex.Engine.BuildingSystem.MapObjects.MineMapObjectView))
                return;

            // && binds tighter than ||, so auto-collect is set when the tutorial is completed, or
            // when the current step is neither UnlockSecondSlotInMine nor ProduceTwoIron. The flag
            // is only ever set to true here.
            if (jHardTutorial.IsTutorialCompleted
                || jHardTutorial.CurrentStep != StepType.UnlockSecondSlotInMine
                && jHardTutorial.CurrentStep != StepType.ProduceTwoIron)
                jView.CollectProductsOnShow = true;

            base.OnTapMapObjectView(tapped);
        }

        protected override void OnActivate(IMapObject mapObject) {
            jSingalSetActiveBuildingStatesAttentionView.Dispatch(true);

            _minesOnMap.Clear();
            ICityMap cityMap = jGameManager.GetMap(mapObject.SectorId);
            foreach (IMapObject map in cityMap.MapObjects) {
                IMineObject b = map as IMineObject;
                if (b != null)
                    if (((IMapBuilding)b).IsFunctional())
                        _minesOnMap.Add(b);
            }

            // Both arrows are enabled only when at least two functional mines exist.
            jView.LeftArrowButton.interactable = _minesOnMap.Count > 1;
            jView.RightArrowButton.interactable = _minesOnMap.Count > 1;

            if (_minesOnMap.Count > 1) {
                // Example: with mines A, B and C and B activated, the index becomes 1. With a
                // single mine, the old index is kept.
                for (int i = 0; i < _minesOnMap.Count; i++) {
                    if (_minesOnMap[i].MapID == mapObject.MapID) {
                        _currentMineIndex = i;
                        break;
                    }
                }
            }

            IMineObject b2 = mapObject as IMineObject;
            // A non-mine or non-functional object closes the panel here. This happens after the
            // attention signal with true and the list rebuild have already run.
            if (b2 == null || !((IMapBuilding)b2).IsFunctional()) {
                HideWindow(Vector3F.Zero);
                return;
            }

            // Acts only if CurrentModel already carries this id, so CurrentModel must be set
            // before OnActivate runs.
            CurrentBuildingChanged(mapObject.MapID);

            // While clouds are active, the hint is left to SignalPreloaderCloudHideEnded.
            if (!jUiManager.IsPreloaderCloudsActive)
                ShowUpgradeArrowHint();
            jView.Show();
        }

        public void Switch(bool forward) {
            if (_minesOnMap.Count < 2)
                return;
            if (forward) {
                // Wraps around: with three mines, stepping forward from index 2 gives 0, and
                // stepping back from 0 gives 2.
                _currentMineIndex++;
                if (_currentMineIndex >= _minesOnMap.Count) _currentMineIndex = 0;
            } else {
                _currentMineIndex--;
                if (_currentMineIndex < 0) _currentMineIndex = _minesOnMap.Count - 1;
            }
            // CurrentModel is set before OnActivate so the id check in CurrentBuildingChanged
            // matches.
            CurrentModel = _minesOnMap[_currentMineIndex];
            OnActivate(CurrentModel);
        }

        private void CurrentBuildingChanged(Id<IMapObject> mapId) {
            // On an id mismatch, nothing happens: no sound, no Init and no camera focus.
            if (CurrentModel != null && CurrentModel.MapID == mapId) {
                var m = CurrentModel as IMineObject;
                if (m != null) {
                    // The sound is optional. A null path or a failed load skips playback but still
                    // initializes the view.
                    if (m.OpenPopupSound != null) {
                        var clip = jSoundManager.LoadSfx(m.OpenPopupSound);
                        if (clip != null) {
                            jSoundManager.PlaySfx(clip);
                        }
                    }
                    jView.Init(m);
                }
                FocusOnBuilding();
            }
        }


        private void PlayProductSound() {
            // Plays the clip exposed by the view, triggered through its OnProductClickSignal.
            jSoundManager.PlaySfx(jView.ProductClickSound);
        }
    }
}
