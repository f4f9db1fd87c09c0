/*
 * Moves a selected map object across its sector grid while build mode is on. World-space positions
 * from SignalDragObject become clamped grid cells, which are passed to the construction
 * controller. The component records the position at selection time and the latest placed position.
 * It also listens to the select component so that each deselect rearms a flag that swallows the
 * first drag after the next selection.
 */
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    public class MapObjectDrag : MapObjectViewComponent
    {

        [Inject] public IInputController InputController { get; set; }
        [Inject] public IConstructionController ConstructionController { get; set; }
        [Inject] public IGameManager GameManager { get; set; }
        [Inject] public IHardTutorial jHardTutorial { get; set; }
        [Inject] public SignalDragObject jSignalDragObject { get; set; }
  

        /// <summary>
        /// Both are set to the current position when the object is selected; NewPosition then
        /// follows each placement, so the two differ once a placement has moved the object.
        /// </summary>
        public Vector2 OldPosition { get; private set; }
        public Vector2 NewPosition { get; private set; }
        
        private MapObjectSelect _selectComponent;
        /// <summary>
        /// Starts true and is reset on every deselect, so the first drag event after a selection is
        /// dropped instead of moving the object.
        /// </summary>
        private bool _igonreOneDrag = true;

        public override void InitializeComponent(MapObjectView target)
        {
            base.InitializeComponent(target);
            jSignalDragObject.AddListener(DragObject);
            _selectComponent = target.SelectComponent;
            if (_selectComponent != null)
            {
                _selectComponent.SignalOnSelectChanged.AddListener(OnSelectChanged);
            }
        }

        public override void DisposeComponent()
        {
            jSignalDragObject.RemoveListener(DragObject);
            if (_selectComponent != null)
            {
                _selectComponent.SignalOnSelectChanged.RemoveListener(OnSelectChanged);
                _selectComponent = null;
            }

            base.DisposeComponent();
        }

        private void OnSelectChanged(bool isActivated)
        {
            if (!isActivated)
            {
                _igonreOneDrag = true;
            }
            else
            {
                OldPosition = Target.MapObjectPosition;
                NewPosition = Target.MapObjectPosition;
            }
        }

        /// <summary>
        /// Places the object at an exact grid position without clamping or the ignore-first-drag
        /// step, and only while this object is selected and build mode is on.
        /// </summary>
        public void HardChangePostion(Vector2F position)
        {
            if (Target.SelectComponent.IsSelected && ConstructionController.IsBuildModeEnabled)
            {
                NewPosition = position.ToVector2();
                ConstructionController.PlaceMapObject(position);
            }
        }

        private void DragObject(Vector3 position)
        {
            if (Target.SelectComponent.IsSelected && ConstructionController.IsBuildModeEnabled)
            {
                if (_igonreOneDrag)
                {
                    _igonreOneDrag = false;
                    return;
                }

                var map = GameManager.GetMap(Target.MapObjectModel.SectorId);
                var mapView = GameManager.GetMapView(Target.MapObjectModel.SectorId);

                var local = mapView.CacheMonobehavior.CachedTransform.InverseTransformPoint(position);
			
                // Rounds the local point to cells and shifts it back by half the footprint so the
                // object centres under the pointer; for example, local (10.4, 0, 7.6) with
                // dimensions 3 by 2 gives (10 - 1, 8 - 1) = (9, 7). The clamps that follow keep
                // the whole footprint inside the grid.
                var centered = new Vector2F(Mathf.RoundToInt(local.x) - (int)(Target.Dimentions.x / 2.0f), Mathf.RoundToInt(local.z) - (int)(Target.Dimentions.y / 2.0f));
			
                centered.X = Mathf.Clamp(centered.X, 0, map.CityGrid.Height - Target.Dimentions.x);
                centered.Y = Mathf.Clamp(centered.Y, 0, map.CityGrid.Width - Target.Dimentions.y);

                NewPosition = new Vector2(centered.X, centered.Y);
                ConstructionController.PlaceMapObject(centered);
            }
        }
    }
}
