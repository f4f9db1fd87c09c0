/*
 * A floating label that shows a power plant's name in upper case and follows the building on
 * screen. Init stores the plant, looks up its map object view through the game manager, caches
 * that view's world position and the panel's RectTransform, and places the panel once. After that,
 * LateUpdate re-projects the cached point every frame while the panel is visible. Hide also
 * dispatches the signal that hides the energy area-of-effect layout.
 */
using Assets.LanraRa.UI.Core.Views;
using AllaVex.Engine.UI.Views.Energy;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using TMPro;
using UnityEngine;

public class EnergyPanelView : UIPanelView
{
    public EnergyPanelView()
    {
    }

    public TextMeshProUGUI BuildingNameText;

    private IPowerPlantMapObject _powerObject;

    [Inject] public AllaVex.GameLogic.GameManager.Models.api.IGameManager jGameManager { get; set; }
    [Inject] public SignalHideEnergyAoeLayout SignalHideEnergyAoeLayout { get; set; }

    /// <summary>
    /// The world position is captured once in Init and is not re-read afterwards.
    /// </summary>
    private Vector3 _targetPoint;
    private RectTransform _rectTransform;

    public void Init(IPowerPlantMapObject powerObject)
    {
        _powerObject = powerObject;
        BuildingNameText.text = _powerObject.Name.ToUpper();
        
        var mapObjectView = jGameManager.GetMapView(powerObject.SectorId).GetMapObjectById(powerObject.MapID);
        
        _targetPoint = mapObjectView.CacheMonobehavior.CachedTransform.position;

        // UpdatePosition needs this cached RectTransform, so it can only run after Init;
        // LateUpdate guards this with the _powerObject check.
        _rectTransform = CacheMonobehavior.GetCacheComponent<RectTransform>();
        
        UpdatePosition();
    }

    public void OnExitPressed()
    {
        Hide();
    }

    public override void Hide()
    {
        base.Hide();
        SignalHideEnergyAoeLayout.Dispatch();
    }

    private void UpdatePosition()
    {
        Vector3 viewportPoint = Camera.main.WorldToScreenPoint(_targetPoint);
        // Lifts the panel above the building by twice its own height; a panel 40 units tall sits
        // 80 units higher.
        viewportPoint.y += _rectTransform.sizeDelta.y * 2;
        _rectTransform.position = viewportPoint;
    }

    /// <summary>
    /// Unity runs LateUpdate after every Update, so camera movement made during this frame is
    /// already reflected in the projection.
    /// </summary>
    private void LateUpdate()
    {
        if (Visible && _powerObject != null)
        {
            UpdatePosition();
        }
    }
}
