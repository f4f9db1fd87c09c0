/*
 * Shows the environment map as a quad tree of textured tiles whose depth follows the camera zoom.
 * LoadTerrains frees any earlier tree, builds a new one from Settings and starts loading every
 * quad at MinDepth. Those quads are non-disposable, and once all have reported ready, birds and
 * clouds switch on and the caller's callback runs once. After that, each camera zoom or swipe
 * signal calls CalculateMap, which picks a depth from the zoom, loads the visible quads at that
 * depth and hides the rest. OnMapQuadReady shows a finished quad at the selected depth and only
 * then hides loaded quads at other depths.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.Engine.BuildingSystem.CityCamera;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.StrangeIoC;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace AllaVex.Engine.EnviromentMap
{
    public class EnviromentMapController : AViewMediator, IEnviromentMapController
    {
        public EnivromentMapQuadTree EnviromentMapMipsTree;
        public MapQuad MapQuadPrefab;
        public SectorMapSettings Settings;
        public GameObject MapBirdsSinging;
        public GameObject MapClouds;

        #region Injects

        [Inject]
        public ZoomCameraSignal jSignalOnZoomCamera { get; set; }

        [Inject]
        public SignalOnCameraSwiped jSwipeCameraSignal { get; set; }

        [Inject]
        public SignalOnCameraAutoSwipe jSignalOnCameraAutoSwipe { get; set; }

        [Inject]
        public SignalOnCameraAutoSwipeEnded jSignalOnCameraAutoSwipeEnded { get; set; }

        [Inject]
        public SignalOnCameraAutoZoom jSignalOnCameraAutoZoom { get; set; }

        [Inject]
        public SignalOnCameraAutoZoomEnded jSignalOnCameraAutoZoomEnded { get; set; }

        [Inject]
        public SignalOnInitMap jSignalOnInitMap { get; set; }

        [Inject]
        public ICamera jCamera { get; set; }

        [Inject]
        public IObjectsPull jQuadsPull { get; set; }

        [Inject]
        public IAsyncTileMapLoader TileMapLoader { get; set; }

        [Inject]
        public ITileMapData TileMapData { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        #endregion


        private bool _isInit;
        private int _lastSelectedDepth;

        private Plane[] _planes;
        /// <summary>
        /// Created once in PreRegister, so each RegisterOnReadyToShow call reuses the same delegate
        /// instead of converting the method group again.
        /// </summary>
        private Action<MapQuad> _onReadyToShowMinDepthQuadAction;
        private Action<MapQuad> _onMapQuadReadyAction;

        /// <summary>
        /// Progress of the MinDepth load, which OnReadyToShowMinDepthQuad compares to decide when
        /// LoadTerrains has finished.
        /// </summary>
        private int _totalQuadsInMinDepth;
        private int _currentLoadedQuadsInMinDepth;

        protected override void PreRegister()
        {
            _onReadyToShowMinDepthQuadAction = OnReadyToShowMinDepthQuad;
            _onMapQuadReadyAction = OnMapQuadReady;
        }

        /// <summary>
        /// Lets the LoadTerrains callback fire at most once per LoadTerrains call, even when more
        /// ready reports arrive after the count is reached.
        /// </summary>
        private bool _isCallback = false;

        protected override void OnRegister()
        {
            // Prepares jQuadsPull from the prefab before any tree is built, because the tree is
            // handed jQuadsPull.
            jQuadsPull.InstanitePull(MapQuadPrefab);
            jSignalOnZoomCamera.AddListener(OnCameraZoom);
            jSwipeCameraSignal.AddListener(OnCameraSwipe);
            jSignalOnCameraAutoSwipe.AddListener(OnCameraAutoSwiped);
            jSignalOnCameraAutoSwipeEnded.AddListener(OnCameraAutoSwiped);
            jSignalOnCameraAutoZoom.AddListener(OnCameraAutoZummed);
            jSignalOnCameraAutoZoomEnded.AddListener(OnCameraAutoZummed);
            // Until LoadTerrains has run, _isInit is false and this call does nothing.
            OnCameraZoom(jCamera.CurrentZoom);
        }

        protected override void OnRemove()
        {
            jSignalOnZoomCamera.RemoveListener(OnCameraZoom);
            jSwipeCameraSignal.RemoveListener(OnCameraSwipe);
            jSignalOnCameraAutoSwipe.RemoveListener(OnCameraAutoSwiped);
            jSignalOnCameraAutoSwipeEnded.RemoveListener(OnCameraAutoSwiped);
            jSignalOnCameraAutoZoom.RemoveListener(OnCameraAutoZummed);
            jSignalOnCameraAutoZoomEnded.RemoveListener(OnCameraAutoZummed);
        }

        public void LoadTerrains(Action callback = null)
        {
            // Returns each quad of the previous tree to its pool, or destroys it when it has none,
            // before the new tree replaces it.
            if(EnviromentMapMipsTree != null)
            {
                foreach (var quad in EnviromentMapMipsTree.DepthQuads)
                {
                    var quads = quad.Value;

                    for (var i = 0; i < quads.Count; i++)
                    {
                        var child = quads[i];
                        child.FreeObject();
                    }    
                }
            }

            _loadTerrainsCallback = callback;

            FindNewMapSettingsAndEnableProps();

            // Set before any load starts, so ready callbacks compare against MinDepth until
            // CalculateMap below picks the zoom depth.
            _lastSelectedDepth = Settings.MinDepth;
            var parentQuad = Instantiate(MapQuadPrefab);
            parentQuad.CacheMonobehavior.CachedTransform.SetParent(transform);
            parentQuad.CacheMonobehavior.CachedTransform.localEulerAngles = Vector3.zero;

            // Example: MinDepth 2 gives 4 quads per side, and with Size (400, 400) each is 100 by
            // 100. With 3 horizontal and 2 vertical quads the root centre is (100 * 1 / 2, -100 *
            // 2 / 2) = (50, -100). This shifts the root right by half the unused columns and down
            // by half the unused rows.
            var countQuads = (int) Mathf.Pow(2, Settings.MinDepth);

            var size = Settings.Size / countQuads;

            var center = new Vector2();
            center.x = size.x * (countQuads - Settings.MinHorizontalQuads) / 2;
            center.y = -size.y * (countQuads - Settings.MinVerticalQuads) / 2;

            parentQuad.Bounds = new Bounds(center, Settings.Size);


            EnviromentMapMipsTree = new EnivromentMapQuadTree(parentQuad, Settings.MinDepth, Settings.MaxDepth,
                transform, jQuadsPull, Settings.MinHorizontalQuads, Settings.MinVerticalQuads);


            var minDephtQuads = EnviromentMapMipsTree.DepthQuads[Settings.MinDepth];
            _totalQuadsInMinDepth = minDephtQuads.Count;
            _currentLoadedQuadsInMinDepth = 0;
            _isCallback = false;
            for (var i = 0; i < minDephtQuads.Count; i++)
            {
                var quad = minDephtQuads[i];
                // Being non-disposable, these quads keep their renderer on and their texture
                // loaded when hidden later, leaving MinDepth drawn behind the other depths.
                quad.isDisposable = false;
                quad.RegisterOnReadyToShow(_onReadyToShowMinDepthQuadAction);
                quad.StartLoadQuad(TileMapLoader, TileMapData);
            }

            _isInit = true;

            CalculateMap();
        }

        private Action _loadTerrainsCallback;


        private void OnReadyToShowMinDepthQuad(MapQuad sender)
        {
            OnMapQuadReady(sender);
            _currentLoadedQuadsInMinDepth++;
            // The >= test together with _isCallback makes the activation and the callback happen
            // once. With no MinDepth quads, nothing reports and the callback never runs.
            if (_currentLoadedQuadsInMinDepth >= _totalQuadsInMinDepth)
            {
                if (!_isCallback)
                {
                    if (MapBirdsSinging != null)
                        MapBirdsSinging.SetActive(true);
                    if (MapClouds != null)
                        MapClouds.SetActive(true);

                    _isCallback = true;
                    if (_loadTerrainsCallback != null)
                        _loadTerrainsCallback();
                }
            }
        }

        private void OnCameraSwipe(Vector3F vector3F)
        {
                CalculateMap();
        }

        private void OnCameraZoom(float f)
        {
                CalculateMap();
        }

	    private void OnCameraAutoSwiped()
	    {
		    CalculateMap();
	    }

	    private void OnCameraAutoZummed()
	    {
		    CalculateMap();
	    }

	    private void CalculateMap()
        {
            if (!_isInit)
                return;

            // Only quads at the selected depth are tested here; quads at other depths keep their
            // state until DisableAll runs.
            var selectedDepth = GetCurrentZoomDepth();

            var quads = EnviromentMapMipsTree.DepthQuads[selectedDepth];

            // Rebuilt from Camera.main on each call, so visibility follows the latest camera
            // position.
            _planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);

            for (var i = 0; i < quads.Count; i++)
            {
                var quad = quads[i];
                if (quad.IsVisible(_planes))
                {
                    // A quad that already has a texture reports ready at once inside
                    // StartLoadQuad. A quad still loading keeps its load and reports when it
                    // finishes.
                    quad.RegisterOnReadyToShow(_onMapQuadReadyAction);
                    quad.StartLoadQuad(TileMapLoader, TileMapData);
                }
                else
                {
                    // A disposable quad frees its texture and is hidden, while a MinDepth quad
                    // stays drawn.
                    quad.ActivateQuad(false);
                } 
            }
             _lastSelectedDepth = selectedDepth;
            
        }

        private void OnMapQuadReady(MapQuad sender)
        {
            // A quad that finishes after the zoom has moved to another depth is hidden rather than
            // shown.
            if (sender.Depth != _lastSelectedDepth)
            {
                sender.ActivateQuad(false);
                return;
            }

            sender.ActivateQuad(true);
            
            // Other depths are hidden only once a quad at the selected depth has its texture, so
            // the previous tiles stay on screen until their replacement arrives.
            DisableAll();
        }


        /// <summary>
        /// Quads without a texture are skipped, and MinDepth quads stay drawn because they are
        /// non-disposable.
        /// </summary>
        private void DisableAll()
        {
            foreach (var quad in EnviromentMapMipsTree.DepthQuads)
            {
                if (quad.Key == _lastSelectedDepth)
                    continue;
                
                for (var i = 0; i < quad.Value.Count; i++)
                {
                    if (quad.Value[i].IsReadyToShow)
                        quad.Value[i].ActivateQuad(false);
                }
            }
        }
        
	    /// <summary>
	    /// Splits the zoom range into one equal band per depth and walks it from MinZoom, lowering
	    /// the depth by one for each band passed. Example: MinDepth 2, MaxDepth 5 and zoom 10 to 50
	    /// give 4 bands of 10. Zoom 27 misses 10 to 20, matches 20 to 30 and returns 4, while zoom
	    /// 50 returns 2. When MinZoom equals MaxZoom the loop never runs and MaxDepth is returned.
	    /// </summary>
	    private int GetCurrentZoomDepth()
        {
            var depth = Settings.MaxDepth - Settings.MinDepth + 1;
            var allCameraZoom = jCamera.MaxZoom - jCamera.MinZoom;
            var zoomFragment = allCameraZoom / depth;


            var selectedDepth = Settings.MaxDepth;
            
            // Clamping keeps a zoom outside the camera range inside the first or last band.
            var zoom = Mathf.Clamp(jCamera.CurrentZoom, jCamera.MinZoom, jCamera.MaxZoom);
            
            for (var zoomStart = jCamera.MinZoom; zoomStart < jCamera.MaxZoom; zoomStart += zoomFragment)
            {
                
                
                if (zoom >= zoomStart && zoom <= zoomStart + zoomFragment)
                {
                    break;
                }

                selectedDepth--;
            }

            return selectedDepth;
        }

        private void FindNewMapSettingsAndEnableProps()
        {
            // Only switches on each non-null entry of Settings.MapProps.
            Settings.SetActiveProps(true);
        }


        [Serializable]
        public struct SectorMapSettings
        {
            /// <summary>
            /// Id текущей области мира
            /// </summary>
            public int SectorId;

            /// <summary>
            /// Размер карты
            /// </summary>
            public Vector2 Size;
            /// <summary>
            /// Минимальная глубина карты, так же это глубина стартового рута дерева
            /// </summary>
            public int MinDepth;
            /// <summary>
            /// Максимальная глубина карты, тайлы самого высокого детейла
            /// </summary>
            public int MaxDepth;
            /// <summary>
            /// Ширина минимальной дептхи карты
            /// </summary>
            public int MinHorizontalQuads;
            /// <summary>
            /// Высота минимальной дептхи карты
            /// </summary>
            public int MinVerticalQuads;
            /// <summary>
            /// Смещение карты
            /// </summary>
            public Vector3 Offset;

            /// <summary>
            /// Scene objects that LoadTerrains switches on through SetActiveProps; null entries are
            /// skipped.
            /// </summary>
            public List<GameObject> MapProps;

            public void SetActiveProps(bool res)
            {
                for (int i = 0, iMax = MapProps.Count; i < iMax; i++)
                {
                    if(MapProps[i] != null)
                        MapProps[i].SetActive(res);
                }
            }
        }
    }

}
