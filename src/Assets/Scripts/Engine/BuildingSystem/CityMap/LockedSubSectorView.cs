/*
 * Represents one locked sub-sector on the map as a pooled, cloneable view. Initialize copies the
 * sub-sector's position and size and binds a locked-sub-sector UI bar from the world-space canvas.
 * UpdateDepth then scales and places the transform from those values and Depth. Once the hard
 * tutorial is completed, taps on the ground or on any locked sub-sector become OnSectorTapSignal
 * dispatches: true only on the tapped view, false on every other view. Pushing the view to the
 * pool deactivates it and dispatches false, so listeners see it deselected.
 */
using System;
using Assets.LanraRa.Input.InputController;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.CityMap
{
    public class LockedSubSectorView : View, IPullableObject, ICloneable
    {
        /// <summary>
        /// Carries true when this sector was tapped, and false when another sector or the ground
        /// was tapped or the view was pushed to the pool.
        /// </summary>
        public Signal<bool> OnSectorTapSignal = new Signal<bool>();

        private IWorldSpaceCanvas _worldSpaceCanvas;
        private CacheMonobehavior _cacheMonobehavior;
        private SubSectorUI _sectorUI;

        public MeshFilter Mesh;
        public ISubSector SubSector;

        public Vector2 Position;
        public Vector2 Dimention;
        /// <summary>
        /// Prevents a second PostConstruct call from adding the tap listeners again.
        /// </summary>
        private bool _isPostConstructed;
        /// <summary>
        /// Read by UpdateDepth; the caller sets it before calling that method.
        /// </summary>
        public float Depth;

        #region Injections

        [Inject]
        public SignalOnLockedSubSectorTap jSignalOnLockedSubSectorTap { get; set; }

        [Inject]
        public SignalOnGroundTap jSignalOnGroundTap { get; set; }

        [Inject]
        public IHardTutorial jHardTutorial { get; set; }

        [Inject]
        public IUIManager jUIManager { get; set; }
        #endregion

        public CacheMonobehavior CacheMonobehavior
        {
            get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
        }


        [PostConstruct]
        public void PostConstruct()
        {
            if (_isPostConstructed) return;

            _isPostConstructed = true;
            jSignalOnLockedSubSectorTap.AddListener(OnLockedSubSectorTap);
            jSignalOnGroundTap.AddListener(OnGroundTapCallback);
        }

        public void Initialize(ISubSector subSector, IWorldSpaceCanvas worldSpaceCanvas)
        {
            _worldSpaceCanvas = worldSpaceCanvas;
            SubSector = subSector;
            Position = SubSector.MapPosition.ToVector2();
            Dimention = SubSector.Dimensions.ToVector2();
            // Takes a bar from the canvas on each Initialize. FreeObject releases it when the view
            // returns to a pool.
            _sectorUI = _worldSpaceCanvas.GetLockedSubSectorBar();
            _sectorUI.SetTarget(this);
        }

        private void OnGroundTapCallback()
        {
            // Ground taps are ignored until the hard tutorial is completed.
            if (!jHardTutorial.IsTutorialCompleted)
                return;

            OnSectorTapSignal.Dispatch(false);
        }

        private void OnLockedSubSectorTap(LockedSubSectorView view)
        {
            if (!jHardTutorial.IsTutorialCompleted)
                return;

            // Every locked sub-sector view hears every sector tap, so the reference comparison
            // decides which one reports true.
            OnSectorTapSignal.Dispatch(view == this);
        }

        public void UpdateDepth()
        {
            // Local scale takes the sector's width and height on x and y, with z set to 0.
            CacheMonobehavior.CachedTransform.localScale = new Vector3(Dimention.x, Dimention.y);
            var depth = Depth;
            var positions = new Vector3(Position.x, 0, Position.y);
            var offset = AllaVex.GameLogic.Utilities.MapObjectGeometry.GetHeightOffset(depth, 30);
            positions.x -= offset;
            positions.z -= offset;
            positions.y = depth;
            // Position is shifted by half the size to the sector's centre. Example: Position
            // (10,20), Dimention (4,6) and offset o give (12 - o, depth, 23 - o).
            CacheMonobehavior.CachedTransform.localPosition = new Vector3(positions.x + 0.5f * Dimention.x, positions.y, positions.z + 0.5f * Dimention.y);
        }


        public object Clone()
        {
            // Instantiate copies the whole GameObject and returns the copied component.
            return Instantiate(this);
        }

        #region IPullableObject

        public IObjectsPull pullSource { get; set; }

        public void OnPop()
        {
            gameObject.SetActive(true);
            enabled = true;
        }

        public void OnPush()
        {
            gameObject.SetActive(false);
            enabled = false;
            OnSectorTapSignal.Dispatch(false);
        }

        /// <summary>
        /// A pooled view goes back to its pool along with its UI bar; a view without a pool is
        /// destroyed.
        /// </summary>
        public void FreeObject()
        {
            if (pullSource != null)
            {
                pullSource.PushInstance(this);
                _sectorUI.FreeObject();
            }
            else
            {
                DestroyObject();
            }
        }

        public void DestroyObject()
        {
            Destroy(gameObject);
        }


        #endregion
    }
}
