/*
 * Shows a pooled world-space construction progress bar over a map object while it is being built
 * or upgraded, and toggles the bar's speed-up button on taps. Roads return early and get no
 * listeners and no bar. For other objects, the model's build start, finish and move events add,
 * remove and reorder the bar. Map-object taps and ground taps enable the speed-up button only on
 * the tapped object. Initialization adds a bar right away for an unbuilt object with a positive
 * build time, or for one that is upgrading now.
 */
using Assets.Scripts.Engine.UI.Views.WorldSpaceUI;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UtilitesEngine;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class MapObjectProgressBarComponent : MapObjectViewComponent
    {
        public ConstractionProgressBar ConstructionProgressBar => _constractionProgressBar;
        
        protected ConstractionProgressBar _constractionProgressBar;

        [Inject] public IWorldSpaceCanvas jWorldSpaceCanvas { get; set; }
        [Inject] public ICamera jGameCamera { get; set; }
        [Inject] public SignalOnMapObjectViewTap jSignalOnMapObjectViewTap { get; set; }
        [Inject] public SignalOnGroundTap jSignalOnGroundTap { get; set; }
        [Inject] public IConstructionController jConstructionController { get; set; }

        public override void InitializeComponent(MapObjectView target)
        {
            base.InitializeComponent(target);

            if (TargetModel != null && TargetModel.MapObjectType == MapObjectintTypes.Road)
                return;

            if (TargetModel != null)
            {
                TargetModel.EventOnMapObjectBuildStarted.AddListener(OnMapObjectBuildingStarted);
                TargetModel.EventOnMapObjectBuildFinished.AddListener(OnMapObjectBuildingFinished);
                TargetModel.EventOnMapObjectBuildMoved.AddListener(OnMapObjectBuildingMoved);
            }

            jSignalOnMapObjectViewTap.AddListener(OnTapMapObjectView);
            jSignalOnGroundTap.AddListener(OnTapGroud);

            if (Target.MapObjectModel == null)
                return;
            if ((!Target.MapObjectModel.IsConstructed && Target.MapObjectModel.BuildMaxTime > 0) || Target.MapObjectModel.IsUpgradingNow)
            {
                AddProgressBar();
            }
        }

        public override void DisposeComponent()
        {
            if (TargetModel != null)
            {
                TargetModel.EventOnMapObjectBuildStarted.RemoveListener(OnMapObjectBuildingStarted);
                TargetModel.EventOnMapObjectBuildFinished.RemoveListener(OnMapObjectBuildingFinished);
                TargetModel.EventOnMapObjectBuildMoved.RemoveListener(OnMapObjectBuildingMoved);
            }

            jSignalOnMapObjectViewTap.RemoveListener(OnTapMapObjectView);
            jSignalOnGroundTap.RemoveListener(OnTapGroud);

            // Returns the bar with FreeObject directly, without the ConstructionFinished call made
            // in RemoveProgressBar.
            if (_constractionProgressBar != null)
            {
                _constractionProgressBar.FreeObject();
                _constractionProgressBar = null;
            }

            base.DisposeComponent();
        }

        /// <summary>
        /// Replaces any existing bar instead of adding a second one. It starts the bar's timer on
        /// the target with an empty string, keeps the speed-up button off until a tap, and has the
        /// canvas reorder all bars.
        /// </summary>
        public virtual void AddProgressBar()
        {
            ThrowExceptionIfNotInitilized();
            if (_constractionProgressBar != null)
                RemoveProgressBar();

            _constractionProgressBar = jWorldSpaceCanvas.GetConstractionProgressBar();
            _constractionProgressBar.StartTiming(Target, string.Empty);
            _constractionProgressBar.Show();
            _constractionProgressBar.TurnSpeedUpButton(false);
            
            jWorldSpaceCanvas.OrderProgressBars();
        }

        /// <summary>
        /// Tells the bar that construction has finished before handing it back to the canvas; does
        /// nothing when no bar is held.
        /// </summary>
        public virtual void RemoveProgressBar()
        {
            ThrowExceptionIfNotInitilized();
            if (_constractionProgressBar != null)
            {
                _constractionProgressBar.ConstructionFinished();
                jWorldSpaceCanvas.RemoveConstractionProgressBar(_constractionProgressBar);
                _constractionProgressBar = null;
            }
        }

        public virtual void SetActiveSkipButton(bool isActive)
        {
            if (_constractionProgressBar != null)
                _constractionProgressBar.TurnSpeedUpButton(isActive);
        }

        /// <summary>
        /// Objects with a build time of zero or less get no bar.
        /// </summary>
        protected virtual void OnMapObjectBuildingStarted(IMapObject mapObject)
        {
            if (mapObject.BuildMaxTime > 0)
                AddProgressBar();
        }

        protected virtual void OnMapObjectBuildingMoved(IMapObject mapObject)
        {
            jWorldSpaceCanvas.OrderProgressBars();
        }
        
        protected virtual void OnMapObjectBuildingFinished(IMapObject mapObject)
        {
            RemoveProgressBar();
        }

        /// <summary>
        /// Every component receives every tap, so tapping object A turns on A's button and turns
        /// off the buttons on all other bars.
        /// </summary>
        protected void OnTapMapObjectView(MapObjectView tapped)
        {
            var result = tapped == Target;
            SetActiveSkipButton(result);
        }

        protected void OnTapGroud()
        {
            SetActiveSkipButton(false);
        }
    }
}
