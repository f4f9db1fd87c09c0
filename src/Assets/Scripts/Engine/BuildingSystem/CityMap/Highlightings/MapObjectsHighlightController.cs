/*
 * Connects map input and UI signals to a set of overridable highlighting hooks. PostConstruct
 * subscribes to the tap, long-tap, move, panel-hide and construction-state signals. Taps on locked
 * sub-sectors, on non-playable buildings or on the ground, and leaving construction mode, all
 * route to HideBuildingsHighlightings, which calls SetBuildingsHighlightings(false). The base
 * hooks do nothing, so subclasses supply the actual highlighting, and IsHighlightingGranted blocks
 * it in friend mode.
 */
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UI.Core.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;

using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.Happiness;
using AllaVex.GameLogic.GameManager.Models.api;

namespace Assets.Scripts.Engine.BuildingSystem.CityMap.Highlightings
{
    public class MapObjectsHighlightController : IMapObjectsHighlightController
    {
        #region Injections

        [Inject]
        public SignalOnMapObjectViewTap jSignalOnMapObjectViewTap { get; set; }

        [Inject]
        public SignalOnLongTapMapObjectView jSignalOnLongTapMapObjectView { get; set; }

        [Inject]
        public SignalOnLockedSubSectorTap jSignalOnLockedSubSectorTap { get; set; }

        [Inject]
        public SignalOnNonPlayableBuildTap jSignalOnNonPlayableBuildTap { get; set; }

        [Inject]
        public SignalOnGroundTap jSignalOnGroundTap { get; set; }

        [Inject]
        public SignalOnMapObjectViewMoved SignalOnMapObjectViewMoved { get; set; }

        [Inject]
        public SignalOnMapObjectChangedSelect SignalOnMapObjectChangedSelect { get; set; }

        [Inject]
        public virtual SignalOnHidePanel jSignalOnHidePanel { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public IHappinessData jHappinessData { get; set; }

        [Inject]
        public IConstructionController jConstructionController { get; set; }

        [Inject]
        public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState { get; set; }
        #endregion

        /// <summary>
        /// Last value received from the construction-state signal. It starts false, so a first
        /// dispatch of false is ignored.
        /// </summary>
        private bool _lastConstractionState;

        [PostConstruct]
        public void PostConstruct()
        {
            jSignalOnNonPlayableBuildTap.AddListener(HideBuildingsHighlightings);
            jSignalOnLockedSubSectorTap.AddListener(HideBuildingsHighlightings);
            jSignalOnHidePanel.AddListener(OnHidePanel);
            // The ground-tap signal carries no argument, so the lambda adapts it by passing null
            // as the unused object.
            jSignalOnGroundTap.AddListener(() => { HideBuildingsHighlightings(null); });
            jSignalOnMapObjectViewTap.AddListener(OnTouchMapObjectView);
            jSignalOnLongTapMapObjectView.AddListener(OnLongTapMapObjectView);
            SignalOnMapObjectViewMoved.AddListener(OnMapObjectViewMoved);
            jSignalOnConstructControllerChangeState.AddListener(b =>
            {
                // Repeated dispatches of the same state are dropped, so highlighting is hidden
                // only on a true-to-false change, not every time false is sent.
                if (b == _lastConstractionState) return;

                _lastConstractionState = b;
                if (!b)
                    HideBuildingsHighlightings(null);
            });
        }

        /// <summary>
        /// A long tap is treated exactly like a tap; the hold time and touch position are
        /// discarded.
        /// </summary>
        private void OnLongTapMapObjectView(int time, Vector3F touchPosition,
            MapObjectView view)
        {
            OnTouchMapObjectView(view);
        }

        protected virtual void OnMapObjectSelectChanged(MapObjectView mapObjectView, bool b)
        {

        }

        protected virtual void OnMapObjectViewMoved(MapObjectView mapObjectView)
        {

        }

        /// <summary>
        /// The argument is ignored. Its object type lets this one method be the listener for
        /// signals that carry a view as well as for the ground tap.
        /// </summary>
        protected virtual void HideBuildingsHighlightings(object obj)
        {
            SetBuildingsHighlightings(false);
        }

        /// <summary>
        /// Returns false in friend mode and true otherwise, whatever view is passed, including
        /// null.
        /// </summary>
        protected virtual bool IsHighlightingGranted(MapObjectView view)
        {
            if (jGameManager.IsFriendMode)
                return false;
            return true;
        }

        protected virtual void OnTouchMapObjectView(MapObjectView view)
        {
        }

        public virtual void SetBuildingsHighlightings(bool isHighlighted)
        {
        }

        public virtual void OnHidePanel(UIPanelView panelView)
        {
        }
    }
}
