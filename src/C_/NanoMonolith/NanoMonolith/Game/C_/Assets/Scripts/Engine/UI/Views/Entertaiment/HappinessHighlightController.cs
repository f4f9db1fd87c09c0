/*
 * Highlights happiness coverage on a sector's map. When an entertainment building's view is
 * touched, selected or dragged, every constructed happiness producer in that sector is outlined.
 * Each building that needs happiness is then tinted by whether any producer's area reaches it. The
 * touch, select and move handlers store the sector in _lastHighlightingSectorId and call
 * HighlightPowerProducedBuildings, which toggles the producer outlines and calls
 * HighlightPoweredConnectedBuildings to recompute coverage. Two flags record what is currently
 * shown, so a repeated show or hide request does nothing. Hiding the entertainment panel or
 * deselecting a producer removes both layers through HidePowerHighlighting and
 * SetBuildingsHighlightings.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;
using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.CityMap.Highlightings {
    public class HappinessHighlightController : MapObjectsHighlightController {
        [Inject]
        public IGlobalMapObjectViewSettings jGlobalMapObjectViewSettings { get; set; }

        /// <summary>
        /// True while buildings that need happiness carry highlighting. SetBuildingsHighlightings
        /// compares against it to skip redundant work, and HighlightPoweredConnectedBuildings sets
        /// it from its isHighlighted argument.
        /// </summary>
        private bool _isNeedHappinessHighlighted;
        /// <summary>
        /// True while producer outlines are shown. HighlightPowerProducedBuildings returns early
        /// when asked for the state it already has, and OnTouchMapObjectView keeps a selected
        /// producer's overlay while this is set.
        /// </summary>
        private bool _isProducedHappinessHighlighted;

        /// <summary>
        /// Sector of the producer that last triggered highlighting. Every map and view lookup uses
        /// it, and each drawing method does nothing while it is null.
        /// </summary>
        private Id<IBusinessSector> _lastHighlightingSectorId;
        /// <summary>
        /// Need components gathered in one coverage pass. It is cleared at the start of each pass,
        /// so a building's IsEnabled is first set by one producer and later producers can only turn
        /// it on.
        /// </summary>
        private readonly Dictionary<Id<IMapObject>, MapObjectNeedHappinessComponent> _highlightComponents = new Dictionary<Id<IMapObject>, MapObjectNeedHappinessComponent>();
        private List<IMapObject> _entertaimentBuildings;

        protected override void HideBuildingsHighlightings(object obj) {
            // While the construction controller has an object selected, the current overlay is
            // left in place.
            if (jConstructionController.IsCurrentlySelectObject) {
                return;
            }

            // A null view with false passes only the base grant check, because
            // IsHighlightingGranted skips its per-view tests for null.
            HighlightPowerProducedBuildings(null, false);

        }

        public override void OnHidePanel(Assets.LanraRa.UI.Core.Views.UIPanelView panelView) {
            if (panelView is AllaVex.Engine.UI.Views.Entertaiment.EntertaimentAoeLayoutPanelView ) {
                HideBuildingsHighlightings(panelView);
            }
        }

        protected override bool IsHighlightingGranted(MapObjectView view) {
            if (!base.IsHighlightingGranted(view)) {
                return false;
            }

            // A null view passes once the base check does. A real view must be constructed and, if
            // its model is a map building, functional.
            if (view != null) {
                if (!view.MapObjectModel.IsConstructed) {
                    return false;
                }

                var mapBilding = view.MapObjectModel as IMapBuilding;
                if (mapBilding != null && !mapBilding.IsFunctional()) {
                    return false;
                }
            }
            return true;
        }
        protected override void OnMapObjectViewMoved(MapObjectView view) {
            if (!IsHighlightingGranted(view)) {
                return;
            }
            // Only producer views react. Dragging one recomputes coverage from the view's current
            // position without changing the producer outlines.
            var currentView = view as Assets.Scripts.Engine.BuildingSystem.MapObjects.ProduceHappinessMapObjectView;
            if (currentView == null) {
                return;
            }

            _lastHighlightingSectorId = currentView.MapObjectModel.SectorId;
            HighlightPoweredConnectedBuildings(currentView, true);

        }

        protected override void OnMapObjectSelectChanged(MapObjectView mapObjectView, bool b) {
            var powerView = mapObjectView as Assets.Scripts.Engine.BuildingSystem.MapObjects.ProduceHappinessMapObjectView;
            if (powerView != null) {
                _lastHighlightingSectorId = powerView.MapObjectModel.SectorId;
                HighlightPowerProducedBuildings(powerView, b);
            }
        }

        protected override void OnTouchMapObjectView(MapObjectView view) {
            if (!IsHighlightingGranted(view)) {
                return;
            }

            // While a selected producer is highlighted, touching other views does not replace its
            // overlay.
            if (jConstructionController.SelectedObjectView is Assets.Scripts.Engine.BuildingSystem.MapObjects.ProduceHappinessMapObjectView && _isProducedHappinessHighlighted) {
                return;
            }

            // The previous overlay is cleared first. Touching a non-producer then leaves nothing
            // highlighted, and touching a producer starts from the hidden state that the flag
            // check below needs in order to show it.
            HighlightPowerProducedBuildings(null, false);

            var powerView = view as Assets.Scripts.Engine.BuildingSystem.MapObjects.ProduceHappinessMapObjectView;
            if (powerView != null) {
                _lastHighlightingSectorId = powerView.MapObjectModel.SectorId;
                HighlightPowerProducedBuildings(powerView, true);
            }
        }

        private void HighlightPowerProducedBuildings(Assets.Scripts.Engine.BuildingSystem.MapObjects.ProduceHappinessMapObjectView view, bool isHighlighted) {
            if (_isProducedHappinessHighlighted == isHighlighted) {
                return;
            }
            
            if (!IsHighlightingGranted(view)) {
                return;
            }

            // Producer outlines are set first and coverage is computed after them. Hiding removes
            // the producer outlines and then the need highlighting.
            if (isHighlighted) {
                ShowPowerBuildingsHiglighting();
                HighlightPoweredConnectedBuildings(view, true);

            } else {
                HidePowerHighlighting();
            }
            _isProducedHappinessHighlighted = isHighlighted;
        }

        private void HighlightPoweredConnectedBuildings(Assets.Scripts.Engine.BuildingSystem.MapObjects.ProduceHappinessMapObjectView view, bool isHighlighted) {
            if (_lastHighlightingSectorId == null) {
                return;
            }
            _highlightComponents.Clear();

            var cityMapModel = jGameManager.GetMap(_lastHighlightingSectorId);
            var cityMapView = jGameManager.GetMapView(_lastHighlightingSectorId);
            // The list is rebuilt on every pass, so newly placed or removed producers are picked
            // up.
            _entertaimentBuildings = cityMapModel.FindAllMapObjects(MapObjectintTypes.EntertainmentBuilding);
            for (int a = 0; a < _entertaimentBuildings.Count; a++) {
                var building = (IBuildingProduceHappiness)_entertaimentBuildings[a];
                // The producer that matches the passed view is measured at the view's current
                // position, so a building being dragged counts where it is drawn. This
                // dereferences view, so callers pass a producer view here.
                var buildingPos = building.MapID != view.BuildingProduceHappinessModel.MapID
                    ? building.MapPosition.ToVector2()
                    : view.MapObjectPosition;
                // Moves the reference point from the building's position to the centre of its
                // area, as given by its AoeLayoutType, footprint and area size.
                var buildingPosWithOffset =
                    buildingPos +
                    AoeUtlitis.GetAoeOffsetPosition2(building.AoeLayoutType,
                        building.Dimensions.ToVector2(),
                        new Vector2(building.HappinessAreaX, building.HappinessAreaY));

                // Half-extent of the covered area: half the footprint plus the area radius,
                // floored. A 3-wide building with HappinessAreaX 2 gives floor(1.5 + 2) = 3.
                var buildingHapinnesAreaX = Mathf.Floor(building.Dimensions.X * 0.5f + building.HappinessAreaX);
                var buildingHapinnesAreaY = Mathf.Floor(building.Dimensions.Y * 0.5f + building.HappinessAreaY);

                for (int i = 0; i < cityMapModel.MapObjects.Count; i++) {
                    var mapObject = cityMapModel.MapObjects[i] as IBuildingNeedHappiness;
                    if (mapObject == null) {
                        continue;
                    }
                    // Centre of the candidate building, compared on each axis with the area
                    // centre.
                    var mapObjectCenter = mapObject.MapPosition + mapObject.Dimensions * 0.5f;
                    var diffX = Mathf.Abs(mapObjectCenter.X - buildingPosWithOffset.x);
                    var diffY = Mathf.Abs(mapObjectCenter.Y - buildingPosWithOffset.y);
                    var buildingView = cityMapView.GetMapObjectById(mapObject.MapID);
                    var foodSupplyNeedView = buildingView.GetCachedComponent<MapObjectNeedHappinessComponent>();
                    // Unconstructed buildings are skipped and never enter the dictionary, so they
                    // get neither colour.
                    if (!buildingView.MapObjectModel.IsConstructed) {
                        continue;
                    }

                    if (_highlightComponents.ContainsKey(mapObject.MapID)){
                        // A building is covered when it lies inside both half-extents with at most
                        // one axis on the boundary. With half-extents 3 and 3, diffs (3, 2) count
                        // but (3, 3) do not. For a building already seen, the result is ORed, so
                        // any producer that reaches it keeps it enabled.
                        _highlightComponents[mapObject.MapID].IsEnabled |= diffX < buildingHapinnesAreaX && diffY <= buildingHapinnesAreaY || diffX <= buildingHapinnesAreaX && diffY < buildingHapinnesAreaY;
                    } else {
                        foodSupplyNeedView.IsEnabled = diffX < buildingHapinnesAreaX && diffY <= buildingHapinnesAreaY || diffX <= buildingHapinnesAreaX && diffY < buildingHapinnesAreaY;
                        _highlightComponents.Add(mapObject.MapID, foodSupplyNeedView);
                    }
                }
            }

            // Covered buildings get the need-happiness colours and the rest get the disabled
            // colours, then each one is highlighted.
            foreach (var highlightComponent in _highlightComponents) {
                if (highlightComponent.Value.IsEnabled) {
                    highlightComponent.Value.HighlightingMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingNeedHappinessColor.MainColor);
                    highlightComponent.Value.HighlightingMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingNeedHappinessColor.OutlineColor);
                } else {
                    highlightComponent.Value.HighlightingMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingDisabledColor.MainColor);
                    highlightComponent.Value.HighlightingMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingDisabledColor.OutlineColor);
                }
                highlightComponent.Value.SetHighlighting();
            }
            _isNeedHappinessHighlighted = isHighlighted;
        }

        public override void SetBuildingsHighlightings(bool isHighlighted) {
            // The view is null, so only the base grant check applies.
            if (!IsHighlightingGranted(null)) {
                return;
            }

            if (_isNeedHappinessHighlighted == isHighlighted) {
                return;
            }

            if (_lastHighlightingSectorId == null) {
                return;
            }

            var cityMapModel = jGameManager.GetMap(_lastHighlightingSectorId);
            var cityMapView = jGameManager.GetMapView(_lastHighlightingSectorId);
            // Toggles every building in the last sector that needs happiness, whether or not a
            // producer covers it.
            foreach (var mapObject in cityMapModel.MapObjects) {
                var dwellingHouseMapObject = mapObject as IBuildingNeedHappiness;
                if (dwellingHouseMapObject == null) {
                    continue;
                }
                var buildingView = cityMapView.GetMapObjectById(mapObject.MapID);

                var highlight = buildingView.GetCachedComponent<MapObjectNeedHappinessComponent>();
                if (highlight != null) {
                    if (isHighlighted) {
                        highlight.SetHighlighting();
                    } else {
                        highlight.RemoveHighlighting();
                    }
                }
            }
            _isNeedHappinessHighlighted = isHighlighted;
        }

        private void ShowPowerBuildingsHiglighting() {
            if (_lastHighlightingSectorId == null) {
                return;
            }

            var cityMapView = jGameManager.GetMapView(_lastHighlightingSectorId);

            // Only constructed producers are outlined.
            foreach (var mapObjectView in cityMapView.Objects) {
                var powerView = mapObjectView as Assets.Scripts.Engine.BuildingSystem.MapObjects.ProduceHappinessMapObjectView;
                if (powerView == null) {
                    continue;
                }
                if (!powerView.MapObjectModel.IsConstructed) {
                    continue;
                }
                powerView.ProduceHappinessComponent.SetHighlighting();
            }
        }

        private void HidePowerHighlighting() {
            if (_lastHighlightingSectorId == null) {
                return;
            }

            var cityMapView = jGameManager.GetMapView(_lastHighlightingSectorId);
            // Outlines are removed from every producer view, constructed or not, and then need
            // highlighting is cleared. The cleanup is skipped when _isNeedHappinessHighlighted is
            // already false.
            foreach (var mapObjectView in cityMapView.Objects) {
                var powerView = mapObjectView as Assets.Scripts.Engine.BuildingSystem.MapObjects.ProduceHappinessMapObjectView;
                if (powerView == null) {
                    continue;
                }
                powerView.ProduceHappinessComponent.RemoveHighlighting();
            }
            SetBuildingsHighlightings(false);
        }
    }
}
