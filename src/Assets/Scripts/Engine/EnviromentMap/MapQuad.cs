/*
 * Draws one tile of the environment map as a pooled quad-tree node whose renderer shows a loaded
 * texture. StartLoadQuad asks the tile map data for a path built from Depth and tilesOrder and
 * hands it to a loader. SetTexture then puts the result on the material and fires the one-shot
 * ready callback. ActivateQuad toggles the renderer and releases the texture of disposable quads.
 * OnPop creates the texture callback that loading needs, and OnPush resets the quad.
 */
using System;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using UnityEngine;

namespace AllaVex.Engine.EnviromentMap
{
    public class MapQuad : strange.extensions.mediation.impl.View, IPullableObject, ICloneable
    {
        public MapQuad Parent;
        public MapQuad LeftTopChild;
        public MapQuad RightTopChild;
        public MapQuad RightBottomChild;
        public MapQuad LeftBottomChild;
        public Texture2D QuadTexture;
        public int tilesOrder;
        public int cellX;
        public int cellY;

        [SerializeField]
        private Bounds _bounds;
        [SerializeField]
        private int _depth;
        private CacheMonobehavior _cacheMonobehavior;
        private Action<MapQuad> _readyToShowCallback;
        private Action<string, Texture2D> _setTextureAction;

        
        private string _currentPath = string.Empty;
        private bool _isCurrentlyLoading = false;
        private int _currentVersion;

        #region publicAPI

        /// <summary>
        /// Places the quad at the bounds centre with z equal to -Depth and scales it to the bounds
        /// size, so depth 3 puts it at z -3.
        /// </summary>
        public Bounds Bounds
        {
            get { return _bounds; }
            set
            {
                _bounds = value;
                CacheMonobehavior.CachedTransform.localPosition = new Vector3(_bounds.center.x, _bounds.center.y, -_depth);
                CacheMonobehavior.CachedTransform.localScale = _bounds.size;
            }
        }

        public int Depth
        {
            get { return _depth; }
            set
            {
                _depth = value;
                CacheMonobehavior.CachedTransform.localPosition = new Vector3(_bounds.center.x, _bounds.center.y, -_depth);
            }
        }

        public bool IsContainsChilds
        {
            get { return LeftTopChild != null || RightTopChild != null || RightBottomChild != null || LeftBottomChild != null; }
        }


        /// <summary>
        /// Renderer.material gives this renderer its own material instance, so the texture checked
        /// here belongs to this quad alone.
        /// </summary>
        public bool IsReadyToShow
        {
            get { return CacheMonobehavior.CachedRender.material.mainTexture != null; }
        }

        public CacheMonobehavior CacheMonobehavior
        {
            get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
        }

        [Inject]
        public IAsyncTileMapLoader Loader { get; set; }

        [Inject]
        public ITileMapDisposer TileMapDisposer { get; set; }

        public bool IsVisible(Plane[] planes)
        {
            return GeometryUtility.TestPlanesAABB(planes, CacheMonobehavior.CachedRender.bounds);
        }

        #endregion
        
        /// <summary>
        /// Holds a single callback, so a new registration replaces the previous one.
        /// </summary>
        public void RegisterOnReadyToShow(Action<MapQuad> callback)
        {
            _readyToShowCallback = callback;
        }

        public bool isDisposable = true;

        /// <summary>
        /// With a texture already set, the callback fires at once. While a load is in flight
        /// nothing new starts, and the latest registered callback fires when that load ends.
        /// </summary>
        public void StartLoadQuad(IAsyncTileMapLoader loader, ITileMapData tileMapData)
        {
            if (IsReadyToShow)
            {
                DispatchOnReadyToShow();
                return;
            }

            if (!_isCurrentlyLoading)
            {
                LoadTile(loader, tileMapData);
            }
        }

        private void LoadTile(IAsyncTileMapLoader loader, ITileMapData tileMapData)
        {
            
            // A negative tilesOrder loads nothing, so such a quad never reports ready.
            if (tilesOrder < 0)
                return;
            
            _isCurrentlyLoading = true;
            var version = 0;
            var path = tileMapData.GetTileMapUrl(Depth, tilesOrder, out version);

            // _setTextureAction is assigned only in OnPop, so the quad must have been popped
            // before it loads. The path and version are kept so OnPush can cancel this same
            // request.
            loader.LoadTileMap(path, version, _setTextureAction, this);
            _currentPath = path;
            _currentVersion = version;
        }

        

        public void ActivateQuad(bool active)
        {
            if (active)
            {
                CacheMonobehavior.CachedRender.enabled = true;
            }
            else
            {
                // A non-disposable quad is never hidden here; its renderer is switched on instead.
                if (isDisposable)
                {
                    if (TileMapDisposer != null)
                    {
                        TileMapDisposer.DisposeTexture(
                            (Texture2D) CacheMonobehavior.CachedRender.material.mainTexture);
                    }

                    CacheMonobehavior.CachedRender.material.mainTexture = null;
                    CacheMonobehavior.CachedRender.enabled = false;
                }
                else
                {
                    CacheMonobehavior.CachedRender.enabled = true;
                }
            }
        }

        

        private void SetTexture(string path, Texture2D texture)
        {
            // The flag is cleared before dispatch so the callback can start a new load. With a
            // null texture the callback still fires, but IsReadyToShow stays false.
            _isCurrentlyLoading = false;

            CacheMonobehavior.CachedRender.material.mainTexture = texture;
            DispatchOnReadyToShow();
        }

        private void DispatchOnReadyToShow()
        {
            if (_readyToShowCallback != null)
            {
                _readyToShowCallback(this);
                // Cleared after the call, so each registration fires at most once.
                _readyToShowCallback = null;
            }
        }
        
        public object Clone()
        {
            return Instantiate(this);
        }

        public IObjectsPull pullSource { get; set; }

        public void OnPop()
        {
            if (_setTextureAction == null)
            {
                _setTextureAction = SetTexture;
            }
        }

        /// <summary>
        /// Resets the quad: the texture is released, the renderer turned off and the callback
        /// dropped. isDisposable returns to true, since LoadTerrains may have cleared it, and any
        /// load in flight is cancelled through the injected Loader.
        /// </summary>
        public void OnPush()
        {
            if (TileMapDisposer != null)
            {
                TileMapDisposer.DisposeTexture((Texture2D) CacheMonobehavior.CachedRender.material.mainTexture);
            }

            CacheMonobehavior.CachedRender.material.mainTexture = null;
            CacheMonobehavior.CachedRender.enabled = false;
            _readyToShowCallback = null;

            isDisposable = true;

            if (_isCurrentlyLoading)
            {
                Loader.CancelLoading(_currentPath, _currentVersion);
                _isCurrentlyLoading = false;
            }
        }

	    /// <summary>
	    /// A quad with a pullSource goes back to it; any other quad's GameObject is destroyed.
	    /// </summary>
	    public void FreeObject()
	    {
		    if (pullSource != null)
		    {
			    pullSource.PushInstance(this);
		    }
		    else
			    DestroyObject();
	    }

	    public void DestroyObject()
	    {
		    DestroyObject(gameObject);
		}
    }
}
