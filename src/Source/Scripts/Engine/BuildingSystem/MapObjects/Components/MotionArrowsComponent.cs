/*
 * Shows motion arrows and a pulsing scale on a map object while it is selected. Selecting calls
 * AddMotionArrows, which places the shared ArrowsComponent arrows on the target at the camera
 * angle and starts a scale tween named TweenScale. Deselecting calls RemoveMotionArrows, and
 * disposal also calls it after unsubscribing. IsEnabled follows those two calls.
 */
using Assets.Scripts.Engine.UI.Components.Arrows;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class MotionArrowsComponent   :  MapObjectViewComponent
    {
        [Inject]
        public ICamera                              jGameCamera                     { get; set; }

        [Inject]
        public SignalOnConstructControllerChangeState jSignalOnConstructControllerChangeState        { get; set; }

        public bool                                 IsEnabled                       { get; private set; }

        private MapObjectSelect                     _selectComponent;
        /// <summary>
        /// This counts the completions reported to StopScale for the current scale tween.
        /// </summary>
        private int                                 _tweenScaleComplete;

        public override void                        InitializeComponent(MapObjectView target)
        {
            base.InitializeComponent(target);

            if(Target.SelectComponent != null)
            {
                _selectComponent    =   Target.SelectComponent;
                _selectComponent.SignalOnSelectChanged.AddListener(OnMapObjectSelectChanged);
            }
        }

        public override void                        DisposeComponent()
        {
            if(_selectComponent != null)
            {
                _selectComponent.SignalOnSelectChanged.RemoveListener(OnMapObjectSelectChanged);
            }
            
            RemoveMotionArrows();

            base.DisposeComponent();
        }

        public void                                 RemoveMotionArrows()
        {
            ArrowsComponent.Instance.RemoveArrows();
            IsEnabled           =   false;
        }

        public void                                 AddMotionArrows()
        {
            ArrowsComponent.Instance.SetArrows(Target, jGameCamera.AngleDereees);

            // The count is reset so every new selection waits for two completions again.
            _tweenScaleComplete     =   0;

            // Scales the object to 1.1 over 0.2 s and names StopScale as the completion callback.
            iTween.ScaleTo(Target.CacheMonobehavior.CachedGameObject, iTween.Hash("name","TweenScale","scale", new Vector3(1.1f,1.1f,1.1f), "time", 0.2f, "LoopType", "pingPong ", "oncomplete", "StopScale", "easetype", "linear"));

            IsEnabled           =   true;
        }

        private void                                OnMapObjectSelectChanged(bool isSelected)
        {
            if(isSelected)
            {
                AddMotionArrows();
            }
            else
            {
                RemoveMotionArrows();
            }
        }

        /// <summary>
        /// The first completion only raises the count to 1. The second raises it to 2, which is
        /// above 1, so the tween named TweenScale is stopped.
        /// </summary>
        public void StopScale()
        {
            _tweenScaleComplete++;
            if(_tweenScaleComplete > 1)
            {
                iTween.StopByName("TweenScale");
            }
        }
    }
}
