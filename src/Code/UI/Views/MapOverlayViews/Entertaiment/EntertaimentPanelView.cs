/*
 * A floating label with an entertainment building's name that follows the building's mesh on
 * screen. Init writes the name and resolves the building's MapObjectView through the game manager.
 * While the view is visible, Update takes two opposite corners of the mesh bounds, transforms them
 * to world space, projects them to viewport space, and converts them to canvas coordinates centred
 * on the canvas middle. The panel is then placed horizontally halfway between the two points and
 * vertically at the second one. Hide also dispatches the signal that hides the happiness layout.
 */
using System;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UI.Core.Views;
using AllaVex.Engine.UI.Views.Entertaiment;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

public class EntertaimentPanelView : UIPanelView
{
    public EntertaimentPanelView()
    {
    }

    protected RectTransform _cachedRectTransform;

    /// <summary>
    /// Fetches the RectTransform on first access and reuses it afterwards.
    /// </summary>
    public RectTransform CachedRectTransform
    {
        get
        {
            if (_cachedRectTransform == null)
            {
                _cachedRectTransform = GetComponent<RectTransform>();
            }
            return _cachedRectTransform;
        }
    }
    
    /// <summary>
    /// Must be assigned; its size converts viewport coordinates into canvas units.
    /// </summary>
    public RectTransform CanvasRect;
    public TextMeshProUGUI BuildingNameText;
    
    [Inject] public AllaVex.GameLogic.GameManager.Models.api.IGameManager jGameManager { get; set; }
    [Inject] public SignalHideHappinessAoeLayout SignalHideHappinessAoeLayout { get; set; }
    
    private MapObjectView _mapObjectView;

    public void Init(IEntertainmentBuilding building)
    {
        BuildingNameText.text = building.Name.ToUpper();
        
        _mapObjectView = jGameManager.GetMapView(building.SectorId).GetMapObjectById(building.MapID);
    }
    
    public void OnExitPressed()
    {
        Hide();
    }
    
    public override void Hide()
    {
        base.Hide();
        SignalHideHappinessAoeLayout.Dispatch();
    }

    void Update()
    {
        if (Visible && _mapObjectView != null)
        {
            var camera = Camera.main;
            
            // Mesh bounds are in the object's local space, so the corners below are passed through
            // TransformPoint.
            var bounds = _mapObjectView.CacheMonobehavior.GetCacheComponent<MeshFilter>().mesh.bounds;
            var center = bounds.center;
            var extents = bounds.extents;

            // Despite their names, bottomLeft is the local corner at maximum x and y and minimum
            // z, and centerPosition is the corner at minimum x, y and z.
            var bottomLeft = _mapObjectView.CacheMonobehavior.CachedTransform.TransformPoint(new Vector3(center.x + extents.x ,center.y + extents.y, center.z -extents.z));
            var centerPosition = _mapObjectView.CacheMonobehavior.CachedTransform.TransformPoint(new Vector3(center.x  - extents.x,center.y - extents.y, center.z-extents.z));
            
            var position = camera.WorldToViewportPoint(centerPosition);
            var topRight = camera.WorldToViewportPoint(bottomLeft);

            // The names cross over again here: viewportBottomLeft comes from the minimum corner
            // and viewportCenterPos from the maximum corner.
            var viewportBottomLeft = GetScreenPos(position, CanvasRect);
            var viewportCenterPos = GetScreenPos(topRight, CanvasRect);
            
            var viewportDirection = viewportCenterPos - viewportBottomLeft;
            // Worked example: minimum at (-100, -50) and maximum at (100, 150) give a direction of
            // (200, 200), which places the panel at (0, 150).
            CachedRectTransform.anchoredPosition = viewportBottomLeft + new Vector2(viewportDirection.x * 0.5f, viewportDirection.y) ;
        }
    }

    private Vector2 GetScreenPos(Vector3 viewPortPos, RectTransform canvasRect)
    {
        // Scales the 0–1 viewport values by the canvas size and subtracts half of it, so the
        // origin is the canvas centre. For example, on a 1920×1080 canvas, (0.5, 0.75) becomes (0,
        // 270).
        return new Vector2(viewPortPos.x * canvasRect.sizeDelta.x - (CanvasRect.sizeDelta.x * 0.5f), viewPortPos.y * canvasRect.sizeDelta.y - (CanvasRect.sizeDelta.y* 0.5f));
    }
}
