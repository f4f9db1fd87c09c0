/*
 * Highlights food-supply coverage on a sector's map. When a food-supply building's view is
 * touched, selected or dragged, the functional supply buildings in that sector are outlined. Each
 * dwelling house is then tinted by whether any supply building's area reaches it. The flow matches
 * the happiness controller: the handlers store the sector in _lastHighlightingSectorId, and
 * HighlightPowerProducedBuildings toggles the supplier outlines and calls
 * HighlightPoweredConnectedBuildings for the coverage pass. Two flags block repeated show or hide
 * requests. Here the grant check only requires construction, and the functional test runs
 * separately on the view passed to the two highlighting methods.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.CityMap.Highlightings;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Views;
using AllaVex.GameLogic;
using AllaVex.GameLogic.BuildingSystem.City;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.Quests;
using UnityEngine;

public class FoodSupplyHighlightController : MapObjectsHighlightController {
    [Inject]
    public IGlobalMapObjectViewSettings jGlobalMapObjectViewSettings { get; set; }

    [Inject]
    public IFoodSupplyService jSupplyFoodInfoContainer { get; set; }

    /// <summary>
    /// True while dwelling houses carry supply highlighting. SetBuildingsHighlightings uses it to
    /// skip redundant toggles.
    /// </summary>
    private bool _isNeedSupplyHighlighted;
    /// <summary>
    /// True while supplier outlines are shown. HighlightPowerProducedBuildings and
    /// OnTouchMapObjectView both check it.
    /// </summary>
    private bool _isProducedSupplyHighlighted;

    /// <summary>
    /// Sector used for every map lookup. The drawing methods return early while it is null.
    /// </summary>
    private Id<IBusinessSector> _lastHighlightingSectorId;
    /// <summary>
    /// Need components from the latest coverage pass, keyed by map object, so several suppliers can
    /// combine their coverage for one house.
    /// </summary>
    private readonly Dictionary<Id<IMapObject>, SupplyFoodNeedHighlightComponent> _highlightComponents = new Dictionary<Id<IMapObject>, SupplyFoodNeedHighlightComponent>();
    private List<IMapObject> _supplyBuildings;


    protected override void HideBuildingsHighlightings(object obj) {
        // The overlay stays while the construction controller has an object selected.
        if (jConstructionController.IsCurrentlySelectObject) {
            return;
        }

        HighlightPowerProducedBuildings(null, false);

    }

    public override void OnHidePanel(Assets.LanraRa.UI.Core.Views.UIPanelView panelView) {
        // Only closing the food-supply panel tears the overlay down.
        if (panelView is AllaVex.GameLogic.FoodSupply.FoodSupplyPanelView) {
            HideBuildingsHighlightings(panelView);
        }
    }

    protected override bool IsHighlightingGranted(MapObjectView view) {
        if (!base.IsHighlightingGranted(view)) {
            return false;
        }
        // Functionality is not checked here. HighlightPowerProducedBuildings and
        // HighlightPoweredConnectedBuildings test it on the passed view.
        if (view != null && !view.MapObjectModel.IsConstructed) {
            return false;
        }

        return true;
    }
    protected override void OnMapObjectViewMoved(MapObjectView view) {
         if (!IsHighlightingGranted(view)) {
            return;
        }
            // Dragging a supply building recomputes house coverage from its live position and
            // leaves the supplier outlines as they are.
            var currentView = view as FoodSupplyMapObjectView;
            if (currentView == null) {
                return;
            }
            _lastHighlightingSectorId = currentView.MapObjectModel.SectorId;
            HighlightPoweredConnectedBuildings(currentView, true);

    }

    protected override void OnMapObjectSelectChanged(MapObjectView mapObjectView, bool b) {
        var powerView = mapObjectView as FoodSupplyMapObjectView;
        if (powerView != null) {
            _lastHighlightingSectorId = powerView.MapObjectModel.SectorId;
            HighlightPowerProducedBuildings(powerView, b);
        }
    }

    protected override void OnTouchMapObjectView(MapObjectView view) {
         if (!IsHighlightingGranted(view)) {
            return;
        }

        // While a selected supplier is highlighted, touching other views keeps its overlay.
        if (jConstructionController.SelectedObjectView is FoodSupplyMapObjectView && _isProducedSupplyHighlighted) {
            return;
        }

        // Resets to the hidden state so that touching a supplier can pass the flag check below,
        // and touching anything else leaves nothing shown.
        HighlightPowerProducedBuildings(null, false);

        var powerView = view as FoodSupplyMapObjectView;
        if (powerView != null) {
            _lastHighlightingSectorId = powerView.MapObjectModel.SectorId;
            HighlightPowerProducedBuildings(powerView, true);
        }
    }

    private void HighlightPowerProducedBuildings(FoodSupplyMapObjectView view, bool isHighlighted) {
        // The view of a non-functional building stops here before the flag check, so nothing is
        // shown or hidden and the flag keeps its value. A null view skips this test.
        if (view != null) {
            var mapBilding = view.MapObjectModel as IMapBuilding;
            if (mapBilding != null && !mapBilding.IsFunctional()) {
                return;
            }
        }
        if (_isProducedSupplyHighlighted == isHighlighted) {
            return;
        }
        
        if (!IsHighlightingGranted(view)) {
            return;
        }

        // Suppliers are outlined before coverage is computed. Hiding also clears the
        // dwelling-house highlighting.
        if (isHighlighted) {
            ShowPowerBuildingsHiglighting();
            HighlightPoweredConnectedBuildings(view, true);
        } else {
            HidePowerHighlighting();
        }
        _isProducedSupplyHighlighted = isHighlighted;
    }

    private void HighlightPoweredConnectedBuildings(FoodSupplyMapObjectView view, bool isHighlighted) {
        // The same functional test as above. It also stops the coverage pass that a drag would
        // start for a non-functional building.
        if (view != null) {
            var mapBilding = view.MapObjectModel as IMapBuilding;
            if (mapBilding != null && !mapBilding.IsFunctional()) {
                return;
            }
        }
        if (_lastHighlightingSectorId == null) {
            return;
        }
        _highlightComponents.Clear();

        var cityMapModel = jGameManager.GetMap(_lastHighlightingSectorId);
        var cityMapView = jGameManager.GetMapView(_lastHighlightingSectorId);
        // The supply buildings are fetched again on each pass.
        _supplyBuildings = cityMapModel.FindAllMapObjects(MapObjectintTypes.SupplyFood);
        for (int a = 0; a < _supplyBuildings.Count; a++) {
            var building = (ISupplyFoodMapBuilding)_supplyBuildings[a];
            // The supplier that matches the view uses the view's current position, so a dragged
            // building is measured where it is drawn. view is dereferenced here, so callers pass a
            // supply view.
            var buildingPos = building.MapID != view.SupplyFoodMapBuilding.MapID
                ? building.MapPosition.ToVector2()
                : view.MapObjectPosition;
            var buildingPosWithOffset =
                buildingPos +
                AoeUtlitis.GetAoeOffsetPosition2(building.AoeLayoutType,
                    building.Dimensions.ToVector2(),
                    new Vector2(building.SupplyAreaX, building.SupplyAreaY));

            // Half-extent of the supply area: half the footprint plus the area radius, floored. A
            // 2-wide building with SupplyAreaY 3 gives floor(1 + 3) = 4.
            var buildingSupplyAreaX = Mathf.Floor(building.Dimensions.X * 0.5f + building.SupplyAreaX);
            var buildingSupplyAreaY = Mathf.Floor(building.Dimensions.Y * 0.5f + building.SupplyAreaY);

            for (int i = 0; i < cityMapModel.MapObjects.Count; i++) {
                var mapObject = cityMapModel.MapObjects[i] as IDwellingHouseMapObject;
                if (mapObject == null) {
                    continue;
                }
                var mapObjectCenter = mapObject.MapPosition + mapObject.Dimensions * 0.5f;
                var diffX = Mathf.Abs(mapObjectCenter.X - buildingPosWithOffset.x);
                var diffY = Mathf.Abs(mapObjectCenter.Y - buildingPosWithOffset.y);
                var buildingView = cityMapView.GetMapObjectById(mapObject.MapID);
                var foodSupplyNeedView = buildingView.GetCachedComponent<SupplyFoodNeedHighlightComponent>();
                // Houses still under construction are skipped and never get a colour.
                if (!buildingView.MapObjectModel.IsConstructed) {
                    continue;
                }

                if (_highlightComponents.ContainsKey(mapObject.MapID)){
                    // A house is covered inside both half-extents unless it sits on the boundary
                    // of both axes at once. With half-extents 4 and 4, diffs (4, 1) count but (4,
                    // 4) do not. Results from later suppliers are ORed into the first one.
                    _highlightComponents[mapObject.MapID].IsEnabled |= diffX < buildingSupplyAreaX && diffY <= buildingSupplyAreaY || diffX <= buildingSupplyAreaX && diffY < buildingSupplyAreaY;
                } else {
                    foodSupplyNeedView.IsEnabled = diffX < buildingSupplyAreaX && diffY <= buildingSupplyAreaY || diffX <= buildingSupplyAreaX && diffY < buildingSupplyAreaY;
                    _highlightComponents.Add(mapObject.MapID, foodSupplyNeedView);
                }
            }
        }

        // Covered houses get the need-supply colours and uncovered ones the disabled colours, and
        // then all of them are highlighted.
        foreach (var highlightComponent in _highlightComponents) {
            if (highlightComponent.Value.IsEnabled) {
                highlightComponent.Value.HighlightingMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingNeedSupply.MainColor);
                highlightComponent.Value.HighlightingMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingNeedSupply.OutlineColor);
            } else {
                highlightComponent.Value.HighlightingMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingDisabledColor.MainColor);
                highlightComponent.Value.HighlightingMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingDisabledColor.OutlineColor);
            }
            highlightComponent.Value.SetHighlighting();
        }
        _isNeedSupplyHighlighted = isHighlighted;
    }

    public override void SetBuildingsHighlightings(bool isHighlighted) {
        // Only the base grant check runs, because the view is null.
        if (!IsHighlightingGranted(null)) {
            return;
        }

        if (_isNeedSupplyHighlighted == isHighlighted) {
            return;
        }

        if (_lastHighlightingSectorId == null) {
            return;
        }

        var cityMapModel = jGameManager.GetMap(_lastHighlightingSectorId);
        var cityMapView = jGameManager.GetMapView(_lastHighlightingSectorId);
        // Toggles highlighting on every dwelling house in the sector whose view has the supply
        // component.
        for (int i = 0; i < cityMapModel.MapObjects.Count; i++) {
            var mapObject = cityMapModel.MapObjects[i] as IDwellingHouseMapObject;
            if (mapObject == null) {
                continue;
            }
            var buildingView = cityMapView.GetMapObjectById(mapObject.MapID);

            var highlight = buildingView.GetCachedComponent<SupplyFoodNeedHighlightComponent>();
            if (highlight != null) {
                if (isHighlighted) {
                    highlight.SetHighlighting();
                }else {
                    highlight.RemoveHighlighting();
                }
            }
        }
        _isNeedSupplyHighlighted = isHighlighted;
    }

    private void ShowPowerBuildingsHiglighting() {
        if (_lastHighlightingSectorId == null) {
            return;
        }

        var cityMapView = jGameManager.GetMapView(_lastHighlightingSectorId);
        foreach (var mapObjectView in cityMapView.Objects) {
            var powerView = mapObjectView as FoodSupplyMapObjectView;
            if (powerView == null) {
                continue;
            }

            // Suppliers are outlined only if functional, whereas the happiness version filters on
            // construction.
            var isFoodFunctional = powerView.MapObjectModel as IMapBuilding;
            
            if (!isFoodFunctional.IsFunctional()) {
                continue;
            }
            
            powerView.SupplyFoodHighlightComponent.SetHighlighting();
        }
    }

    private void HidePowerHighlighting() {
        if (_lastHighlightingSectorId == null) {
            return;
        }

        var cityMapView = jGameManager.GetMapView(_lastHighlightingSectorId);
        // Outlines are removed from every supply view, functional or not, and then the house
        // highlighting is cleared through the flag-guarded SetBuildingsHighlightings.
        foreach (var mapObjectView in cityMapView.Objects) {
            var powerView = mapObjectView as FoodSupplyMapObjectView;
            if (powerView == null) {
                continue;
            }
            
            powerView.SupplyFoodHighlightComponent.RemoveHighlighting();
        }
        SetBuildingsHighlightings(false);
    }
}
