using System;
using System.Collections.Generic;
using AllaVex.GameLogic.TrafficSystem.Road;
using AllaVex.GameLogic.Utilities;
using UnityEngine;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    /// <summary>
    /// The props standing on a road tile: a traffic light at each side of a crossroad that joins a road, and the
    /// roadside decorations (lamps, ...) of a straight road whose neighbours show no props. The props are sprites that
    /// stand up towards the camera, sorted over the tile by <see cref="SortObject"/>; they take the material of the
    /// tile's state (<see cref="Material"/>). The traffic system switches the lights (<see cref="GetTrafficLightItem"/>).
    /// </summary>
    public class RoadPropsView : MonoBehaviour
    {
        [Serializable]
        public class TrafficLightPlace
        {
            public Directions Direction;
            public RoadPropsItem Item;
        }

        [SerializeField]
        private List<TrafficLightPlace> _trafficLights = new List<TrafficLightPlace>();
        [SerializeField]
        private List<RoadPropsItem> _decorations = new List<RoadPropsItem>();

        private readonly List<RoadPropsItem> _shownItems = new List<RoadPropsItem>();
        private Material _material;

        /// <summary>Some prop of the tile is shown.</summary>
        public bool IsShown
        {
            get { return _shownItems.Count > 0; }
        }

        public Material Material
        {
            get { return _material; }
            set
            {
                _material = value;
                foreach (var item in _shownItems)
                {
                    ApplyMaterial(item);
                }
            }
        }

        /// <summary>The traffic light at this side of the tile, or null when none is shown there.</summary>
        public RoadPropsItem GetTrafficLightItem(Directions direction)
        {
            foreach (var place in _trafficLights)
            {
                if (place != null && place.Direction == direction && place.Item != null && _shownItems.Contains(place.Item))
                    return place.Item;
            }
            return null;
        }

        public void UpdateRoadProps(RoadMapObjectView road)
        {
            Clear();

            if (road.RoadTileType.IsCrossroads())
            {
                foreach (var place in _trafficLights)
                {
                    if (place != null && place.Item != null && road.Adjacent.ContainsKey(place.Direction))
                        Show(place.Item);
                }
            }
            else if (road.RoadMarkingsType == RoadMarkingsType.DividingLine && !road.HasAdjacentProps)
            {
                foreach (var decoration in _decorations)
                {
                    if (decoration != null)
                        Show(decoration);
                }
            }
        }

        /// <summary>Stands the props up towards the camera and lifts them to the depth of the tile, like the other map objects.</summary>
        public void SortObject(float depth, float cameraAngle)
        {
            var offset = MapObjectGeometry.GetHeightOffset(depth, cameraAngle);
            transform.localPosition = new Vector3(-offset, depth, -offset);
            transform.rotation = Quaternion.Euler(cameraAngle, 45, 0);
        }

        public void Clear()
        {
            foreach (var place in _trafficLights)
            {
                if (place != null && place.Item != null)
                    place.Item.gameObject.SetActive(false);
            }
            foreach (var decoration in _decorations)
            {
                if (decoration != null)
                    decoration.gameObject.SetActive(false);
            }
            _shownItems.Clear();
        }

        private void Show(RoadPropsItem item)
        {
            item.gameObject.SetActive(true);
            _shownItems.Add(item);
            ApplyMaterial(item);
        }

        private void ApplyMaterial(RoadPropsItem item)
        {
            if (_material == null)
                return;

            // The prop's own sprite; the lamps of a traffic light (its children) keep the light's materials.
            var itemRenderer = item.GetComponent<Renderer>();
            if (itemRenderer != null)
                itemRenderer.sharedMaterial = _material;
        }
    }
}
