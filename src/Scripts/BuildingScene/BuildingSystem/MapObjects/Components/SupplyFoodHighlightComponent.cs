/*
 * Highlights a food supply map object. SetHighlighting applies the building's food-supply
 * material, enables and shows its food-supply area of effect, and turns on the camera grayscale
 * effect through the signal. RemoveHighlighting hides the area, restores the target's shared
 * material on its renderer and turns the grayscale effect off. The area view is cached in
 * InitializeComponent, so that must run before either method.
 */
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using AllaVex.Engine.BuildingSystem.CityCamera;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.BuildingSystem.MapObjects.PowerPlants;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.GameManager.Models.api;

public class SupplyFoodHighlightComponent : ColorHighlightComponent
{
    private AreaOfEffectView _aoe;
    [Inject]
    public IGameManager jGameManager { get; set; }

    [Inject]
    public SignalSetActiveCameraGrayscaleEffect jSignalSetActiveCameraGrayscaleEffect { get; set; }

    public override void InitializeComponent(MapObjectView target)
    {
        base.InitializeComponent(target);
        _aoe = ((FoodSupplyMapObjectView)Target).FoodSupplyAoe;
    }

    public override void SetHighlighting()
    {
        HighlightingMaterial = ((FoodSupplyMapObjectView)Target).FoodSupplyHighlightingMaterial;
        base.SetHighlighting();
        _aoe.CacheMonobehavior.CachedRender.enabled = true;
        // The area gets its tapped flavour only when this building is the one tapped last.
        _aoe.SetActiveArea(true, jGameManager.LastTappedMapObjectView == Target);
        jSignalSetActiveCameraGrayscaleEffect.Dispatch(true);
    }

    public override void RemoveHighlighting()
    {
        base.RemoveHighlighting();
        _aoe.SetActiveArea(false, false);
        Target.CacheMonobehavior.CachedRender.material = Target.SharedMaterial;
        jSignalSetActiveCameraGrayscaleEffect.Dispatch(false);
    }
}
