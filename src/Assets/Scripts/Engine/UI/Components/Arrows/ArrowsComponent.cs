/*
 * Holds the arrow objects for a map object and exposes the last awakened instance as Instance.
 * SetArrows activates the component, resets its local transform and gives every arrow the camera
 * angle and target. RemoveArrows unparents and hides it and clears every arrow's target.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using UnityEngine;
using AllaVex.Engine.UI.Components;

namespace Assets.Scripts.Engine.UI.Components.Arrows
{
    public class ArrowsComponent : MonoBehaviour
    {
        /// <summary>
        /// A second component's Awake replaces the first one here.
        /// </summary>
        public static ArrowsComponent Instance { get; private set; }

        public List<MapObjectCellLoocker> Arrows;
        private CacheMonobehavior _cache;

        protected void Awake()
        {
            Instance = this;
            _cache = new CacheMonobehavior(this);
        }

        public void SetArrows(MapObjectView target, float cameraAngleDereees)
        {
            _cache.CachedGameObject.SetActive(true);
            // Resets the local transform, so the arrows sit exactly at the origin of whatever they
            // are currently parented to.
            this.transform.localRotation = Quaternion.Euler(0,0,0);
            this.transform.localPosition = new Vector3(0, 0, 0);
            foreach (MapObjectCellLoocker arrow in Arrows)
            {
                arrow.SetMapData(cameraAngleDereees);
                arrow.Target = target;
            }
        }

        public void RemoveArrows()
        {
            _cache.CachedTransform.parent = null;
            _cache.CachedGameObject.SetActive(false);

            foreach (MapObjectCellLoocker arrow in Arrows)
            {
                arrow.Target = null;
            }
        }
    }
}
