/*
 * Highlights power plants in one sector and shows which electricity-using buildings fall inside
 * their power areas. A granted tap on a constructed power plant records its sector in
 * _lastHighlightingSectorId and switches the produced-power highlight on. That lights the
 * generator of every constructed plant, then colours each constructed consumer as covered or
 * uncovered. Moving a plant reruns the coverage pass using the moved view's current position.
 * Hiding goes through HidePowerHighlighting, which clears the generator highlights and then the
 * consumer highlights. Two flags make each toggle ignore a request for the state already shown.
 */
using System.Collections.Generic;
using Assets.LanraRa.UI.Core.Views;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using Assets.Scripts.Engine.BuildingSystem.MapObjects.Components;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Views.Energy;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

using UnityEngine;

namespace Assets.Scripts.Engine.BuildingSystem.CityMap.Highlightings
{
    public class PowerPlantHighlightController : MapObjectsHighlightController
    {
        #region Injections
        [Inject]
        public IGlobalMapObjectViewSettings jGlobalMapObjectViewSettings { get; set; }
        #endregion

        /// <summary>
        /// True while consumer buildings carry power-need highlights. SetBuildingsHighlightings
        /// returns early when asked for this same state.
        /// </summary>
        private bool _isNeededPowerHighlighted;
        /// <summary>
        /// True while the produced-power highlight (generators plus consumer coverage) is on.
        /// HighlightPowerProducedBuildings does nothing when asked for this same state.
        /// </summary>
        private bool _isProducedPowerHighlighted;
        /// <summary>
        /// Sector of the last power plant handled. It stays null until a plant is first tapped or
        /// moved, and every routine that reads the map returns early while it is null.
        /// </summary>
        private Id<IBusinessSector> _lastHighlightingSectorId;
        private List<IMapObject> _powerPlants;
        /// <summary>
        /// Maps each consumer's id to its highlighter during one coverage pass, so a building
        /// reached by several plants is coloured once, using the OR of all plants' results. It is
        /// cleared at the start of every pass.
        /// </summary>
        private readonly Dictionary<Id<IMapObject>, PowerNeedHighlightComponent> _highlightComponents = new Dictionary<Id<IMapObject>, PowerNeedHighlightComponent>();

        protected override void HideBuildingsHighlightings(object obj)
        {
            // While the construction controller has an object selected, hide requests are ignored,
            // so the highlights stay up during placement.
            if (jConstructionController.IsCurrentlySelectObject)
                return;
            HighlightPowerProducedBuildings(null, false);
        }

        public override void OnHidePanel(UIPanelView panelView)
        {
            // Only the energy layout panel closing hides the highlights; other panels leave them
            // as they are.
            if (panelView is EnergyLayoutPanelView)
                HideBuildingsHighlightings(panelView);
        }

        protected override bool IsHighlightingGranted(MapObjectView view)
        {
            if (!base.IsHighlightingGranted(view))
                return false;

            // A null view passes this check, so view-less calls such as the hide path depend only
            // on friend mode. Views of unconstructed objects are refused.
            if (view != null && !view.MapObjectModel.IsConstructed)
                return false;

            return true;
        }

        /// <summary>
        /// Recomputes coverage for the moved plant without touching _isProducedPowerHighlighted, so
        /// colours follow the drag while the highlight stays on.
        /// </summary>
        protected override void OnMapObjectViewMoved(MapObjectView view)
        {
            if (!IsHighlightingGranted(view))
                return;

            var powerPlant = view as MPowerPlantMapObjectView;
            if (powerPlant == null) return;

            _lastHighlightingSectorId = powerPlant.MapObjectModel.SectorId;
            HighlightPoweredConnectedBuildings(powerPlant, true);
        }

        protected override void OnTouchMapObjectView(MapObjectView view)
        {
            if (!IsHighlightingGranted(view))
                return;
            // When a power plant is the construction controller's selected object and its
            // highlight is already on, taps leave the highlighting alone.
            if (jConstructionController.SelectedObjectView is MPowerPlantMapObjectView && _isProducedPowerHighlighted)
            {
                return;
            }

            // Every granted tap first clears the current highlight, and only a tap on a power
            // plant turns it back on. Tapping any other building therefore just clears it.
            HighlightPowerProducedBuildings(null, false);
            var powerPlant = view as MPowerPlantMapObjectView;
            if (powerPlant != null)
            {
                _lastHighlightingSectorId = powerPlant.MapObjectModel.SectorId;
                HighlightPowerProducedBuildings(powerPlant, true);
            }
        }

        /// <summary>
        /// Same effect as a tap on a power plant but without the grant and selection checks; b
        /// decides whether the highlight goes on or off.
        /// </summary>
        protected override void OnMapObjectSelectChanged(MapObjectView mapObjectView, bool b)
        {
            var powerPlant = mapObjectView as MPowerPlantMapObjectView;
            if (powerPlant != null)
            {
                _lastHighlightingSectorId = powerPlant.MapObjectModel.SectorId;
                HighlightPowerProducedBuildings(powerPlant, b);
            }
        }

        private void HighlightPowerProducedBuildings(MPowerPlantMapObjectView view, bool isHighlighted)
        {
            // When the flag already matches, nothing is redone. The flag is also left unchanged
            // when the grant check below fails.
            if (_isProducedPowerHighlighted == isHighlighted)
                return;
            if (!IsHighlightingGranted(view)) return;

            if (isHighlighted)
            {
                // Generators are lit first, then the consumer coverage pass colours the buildings
                // around them.
                ShowPowerBuildingsHiglighting();
                HighlightPoweredConnectedBuildings(view, true);
            }
            else
            {
                HidePowerHighlighting();
            }
            _isProducedPowerHighlighted = isHighlighted;
        }

        private void HighlightPoweredConnectedBuildings(MPowerPlantMapObjectView powerBbuilding, bool isHighlighted)
        {
            if (_lastHighlightingSectorId == null)
                return;

            _highlightComponents.Clear();
            var map = jGameManager.GetMap(_lastHighlightingSectorId);
            var mapView = jGameManager.GetMapView(_lastHighlightingSectorId);

            // Every power plant in the sector contributes to coverage, not only the tapped or
            // moved one.
            _powerPlants = map.FindAllMapObjects(MapObjectintTypes.PowerPlant);
            for (var i = 0; i < _powerPlants.Count; i++)
            {
                var powerPlant = (IPowerPlantMapObject)_powerPlants[i];
                // For the plant being handled, the view's MapObjectPosition is used instead of the
                // model's map position, so coverage follows a plant that is being dragged. Other
                // plants use their stored map position.
                var powerPlantPos = powerPlant.MapID == powerBbuilding.PowerObjectModel.MapID ?
                    powerBbuilding.MapObjectPosition :
                    powerPlant.MapPosition.ToVector2();
                // Reference point that the distance test measures from: the plant position plus
                // the AoeUtlitis offset for its layout type, footprint and power area.
                var powerOffset =
                    powerPlantPos +
                    AoeUtlitis.GetAoeOffsetPosition2(powerPlant.AoeLayoutType, powerPlant.Dimensions.ToVector2(),
                        new Vector2(powerPlant.PowerAreaX, powerPlant.PowerAreaY));
                // Reach on each axis is half the footprint plus the power area, floored. Example:
                // Dimensions.X 3 and PowerAreaX 4 give floor(1.5 + 4) = 5.
                var powerRadiusX = Mathf.Floor(powerPlant.Dimensions.X * 0.5f + powerPlant.PowerAreaX);
                var powerRadiusY = Mathf.Floor(powerPlant.Dimensions.Y * 0.5f + powerPlant.PowerAreaY);
                for (int j = 0; j < map.MapObjects.Count; j++)
                {
                    var tObj = map.MapObjects[j];

                    var electricityObject = tObj as IBuildingWithElectricity;

                    if (electricityObject == null)
                        continue;

                    // Building centre is its map position plus half its size. Example: position
                    // (10,6) with size (2,2) gives (11,7).
                    var pos = tObj.MapPosition + tObj.Dimensions * 0.5f;

                    var dx = Mathf.Abs(pos.X - powerOffset.x);
                    var dy = Mathf.Abs(pos.Y - powerOffset.y);

                    var tView = mapView.GetMapObjectById(tObj.MapID);
                    var highlighter = tView.GetCachedComponent<PowerNeedHighlightComponent>();
                    // Unconstructed buildings are skipped before registration, so they get no
                    // entry and are not recoloured in this pass.
                    if (!tView.MapObjectModel.IsConstructed)
                        continue;

                    if (_highlightComponents.ContainsKey(tObj.MapID))
                    {
                        // The |= means that once any plant covers a building, it stays enabled. A
                        // building counts as inside when it is strictly within reach on one axis
                        // and within or on the edge on the other; being exactly on both edges
                        // counts as outside. With reach 5 on both axes, dx 5 and dy 4 is inside,
                        // while dx 5 and dy 5 is not. An unconstructed plant never enables a
                        // building.
                        _highlightComponents[tObj.MapID].IsEnabled |=
                            ((dx < powerRadiusX && dy <= powerRadiusY) || (dx <= powerRadiusX && dy < powerRadiusY)) &&
                            powerPlant.IsConstructed;
                    }
                    else
                    {
                        // The first plant to reach a building sets the flag outright, overwriting
                        // the previous pass, and registers the highlighter for the plants after
                        // it.
                        highlighter.IsEnabled = ((dx < powerRadiusX && dy <= powerRadiusY) ||
                                                (dx <= powerRadiusX && dy < powerRadiusY)) &&
                                                powerPlant.IsConstructed;
                        _highlightComponents.Add(tObj.MapID, highlighter);
                    }
                }
            }

            // Every registered consumer gets highlighting switched on. Covered ones use the
            // need-power colours and the rest use the disabled colours, so uncovered buildings are
            // marked as well.
            foreach (var component in _highlightComponents)
            {
                if (component.Value.IsEnabled)
                {
                    component.Value.HighlightingMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingNeedPowerColor.MainColor);
                    component.Value.HighlightingMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingNeedPowerColor.OutlineColor);
                }
                else
                {
                    component.Value.HighlightingMaterial.SetColor("_Color", jGlobalMapObjectViewSettings.BuildingDisabledColor.MainColor);
                    component.Value.HighlightingMaterial.SetColor("_OutlineColor", jGlobalMapObjectViewSettings.BuildingDisabledColor.OutlineColor);
                }
                component.Value.SetHighlighting();
            }

            _isNeededPowerHighlighted = isHighlighted;
        }

        /// <summary>
        /// Switches consumer highlights in the last sector on or off without recomputing coverage
        /// or changing colours. It returns early in friend mode, when the state is unchanged, or
        /// before any sector has been recorded.
        /// </summary>
        public override void SetBuildingsHighlightings(bool isHighlighted)
        {
            if (!IsHighlightingGranted(null))
                return;
            if (_isNeededPowerHighlighted == isHighlighted)
                return;
            if (_lastHighlightingSectorId == null)
                return;

            var map = jGameManager.GetMap(_lastHighlightingSectorId);
            var mapView = jGameManager.GetMapView(_lastHighlightingSectorId);

            foreach (var mapObject in map.MapObjects)
            {
                var electricityObject = mapObject as IBuildingWithElectricity;
                if (electricityObject == null) continue;

                var objectView = mapView.GetMapObjectById(mapObject.MapID);
                var highlighter = objectView.GetCachedComponent<PowerNeedHighlightComponent>();

                // Consumers whose view has no PowerNeedHighlightComponent are skipped.
                if (highlighter != null)
                {
                    if (isHighlighted)
                    {
                        highlighter.SetHighlighting();
                    }
                    else
                    {
                        highlighter.RemoveHighlighting();
                    }
                }
            }
            _isNeededPowerHighlighted = isHighlighted;
        }

        /// <summary>
        /// Removes the generator highlight from every power plant view in the sector, then the
        /// consumer highlights. SetBuildingsHighlightings(false) also resets
        /// _isNeededPowerHighlighted.
        /// </summary>
        private void HidePowerHighlighting()
        {
            if (_lastHighlightingSectorId == null)
                return;
            var mapView = jGameManager.GetMapView(_lastHighlightingSectorId);
            foreach (var mapObjView in mapView.Objects)
            {
                var powerPlant = mapObjView as MPowerPlantMapObjectView;
                if (powerPlant == null) continue;

                powerPlant.PowerGeneratorHighlightComponent.RemoveHighlighting();
            }
            SetBuildingsHighlightings(false);
        }

        /// <summary>
        /// Only constructed plants get a generator highlight. Consumer highlights are added
        /// separately by the coverage pass.
        /// </summary>
        private void ShowPowerBuildingsHiglighting()
        {
            if (_lastHighlightingSectorId == null)
                return;

            var mapView = jGameManager.GetMapView(_lastHighlightingSectorId);
            foreach (var mapObjView in mapView.Objects)
            {
                var powerPlant = mapObjView as MPowerPlantMapObjectView;
                if (powerPlant == null) continue;

                if (!powerPlant.MapObjectModel.IsConstructed)
                    continue;
                powerPlant.PowerGeneratorHighlightComponent.SetHighlighting();
            }
        }
    }
}
