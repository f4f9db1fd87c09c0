using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using Assets.LanraRa.Utilities;
using UnityEngine;
using AllaVex.GameLogic.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.CityMap;

/// <summary>
/// Keeps a UI element horizontally aligned on screen with the centre of a map object. Init computes
/// a world-space target point once, and Update projects it through the main camera every frame.
/// Init(null) stops the tracking and leaves the element where it last was.
/// </summary>
public class SetPanelToBuildingBehaviour : strange.extensions.mediation.impl.View
{
    [Inject]
    public IGameManager jGameManager { get; set; }

    private IMapObject _targetMapObject;
    private Vector2F targetPoint;
    private CacheMonobehavior _cacheMonobehavior;

    public CacheMonobehavior CacheMonobehavior
    {
        get
        {
            // Created lazily on first access and reused afterwards.
            return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this));
        }
    }

    public void Init(IMapObject targetMapObject)
    {
        _targetMapObject = targetMapObject;
        if (_targetMapObject != null)
        {
            var mapView = jGameManager.GetMapView(_targetMapObject.SectorId);
            var mapPos = mapView.transform.position;
            // The map view's x and z world coordinates form the offset; its height is ignored.
            var mapPosVec2F = new Vector2F(mapPos.x, mapView.transform.position.z);
            // Target is position plus half the footprint plus the map offset: MapPosition (10,4),
            // Dimensions (2,2) and the map at x=100, z=50 give (111,55).
            targetPoint = _targetMapObject.MapPosition + (_targetMapObject.Dimensions * 0.5f) + mapPosVec2F;
        }
        // Called immediately so the element is placed at once rather than on the next frame.
        Update();
    }

    void Update()
    {
        if (_targetMapObject != null)
        {
            var rectTransform = CacheMonobehavior.GetCacheComponent<RectTransform>();
            // The 2D target is placed on the ground plane, with its Y used as world z and height
            // 0.
            var newPosition = Camera.main.WorldToScreenPoint(new Vector3(targetPoint.X, 0, targetPoint.Y));
            var cachePos = rectTransform.position;
            // Only the x coordinate is replaced; the element's vertical screen position stays as
            // laid out.
            cachePos.x = newPosition.x;
            rectTransform.position = cachePos;
        }
    }
}
