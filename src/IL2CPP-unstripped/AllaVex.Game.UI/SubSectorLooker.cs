/*
 * Pins a marker to a locked sub-sector. Each LateUpdate it picks a point on the sub-sector mesh's
 * bounds according to Pivot, through the target's transform into world space. It then drops the
 * point 1.25 units and turns the marker to a fixed 45 degrees about the vertical axis. Bounds are
 * read only from the target's Mesh, no scale is applied, and eleven of MapObjectLooker's pivots
 * are handled. Selecting Random through the Pivot property draws a fresh offset.
 */
namespace AllaVex.Engine.UI.Components
{
    using Assets.LanraRa.Utilities;
    using Assets.Scripts.Engine.BuildingSystem.CityMap;
    using System;
    using UnityEngine;

    public class SubSectorLooker : MonoBehaviour
    {
        [SerializeField]
        protected LockedSubSectorView _target;
        [SerializeField]
        protected MapObjectLooker.PivotModes _pivot;
        /// <summary>
        /// Drawn by the Pivot setter; a pivot assigned in the inspector does not draw it, so it
        /// stays zero unless assigned elsewhere.
        /// </summary>
        public Vector3 RandomedOffset = Vector3.zero;

        /// <summary>
        /// Creates the wrapper through which LateUpdate writes this marker's transform.
        /// </summary>
        protected virtual void Awake()
        {
            this.CacheMonobehavior = new CacheMonobehavior(this);
        }

        protected virtual void LateUpdate()
        {
            if (this.Target != null)
            {
                // Kept for TopMiddleRight and CenterRoad, which have no case below, so the marker
                // sits relative to the sub-sector's transform origin.
                Vector3 position = this.Target.CacheMonobehavior.CachedTransform.position;
                Bounds bounds = this.Target.Mesh.mesh.bounds;
                Vector3 center = bounds.center;
                Vector3 extents = bounds.extents;
                // Corners lie on the bounds face at the smallest local z; top and bottom follow
                // local y and left and right follow local x before the transform is applied.
                Vector3 topLeft = this.Target.CacheMonobehavior.CachedTransform.TransformPoint(new Vector3(center.x - extents.x, center.y + extents.y, center.z - extents.z));
                Vector3 topRight = this.Target.CacheMonobehavior.CachedTransform.TransformPoint(new Vector3(center.x + extents.x, center.y + extents.y, center.z - extents.z));
                Vector3 bottomLeft = this.Target.CacheMonobehavior.CachedTransform.TransformPoint(new Vector3(center.x - extents.x, center.y - extents.y, center.z - extents.z));
                Vector3 bottomRight = this.Target.CacheMonobehavior.CachedTransform.TransformPoint(new Vector3(center.x + extents.x, center.y - extents.y, center.z - extents.z));
                switch (this.Pivot)
                {
                    case MapObjectLooker.PivotModes.Bottom:
                        position = (bottomRight + bottomLeft) / 2f;
                        break;

                    case MapObjectLooker.PivotModes.Center:
                        position = this.Target.CacheMonobehavior.CachedTransform.TransformPoint(bounds.center);
                        break;

                    case MapObjectLooker.PivotModes.Top:
                        position = (topLeft + topRight) / 2f;
                        break;

                    case MapObjectLooker.PivotModes.Left:
                        position = (topLeft + bottomLeft) / 2f;
                        break;

                    case MapObjectLooker.PivotModes.Right:
                        position = (topRight + bottomRight) / 2f;
                        break;

                    case MapObjectLooker.PivotModes.BottomLeft:
                        position = bottomLeft;
                        break;

                    case MapObjectLooker.PivotModes.BottomRight:
                        position = bottomRight;
                        break;

                    case MapObjectLooker.PivotModes.TopLeft:
                        position = topLeft;
                        break;

                    case MapObjectLooker.PivotModes.TopRight:
                        position = topRight;
                        break;

                    case MapObjectLooker.PivotModes.Random:
                        // Example: a top-middle point at y 2 with an offset of (-0.5, 0.3, 0)
                        // lands at (x - 0.5, 2.8, z), and then at y 1.55 after the drop below.
                        position = ((topLeft + topRight) / 2f) + new Vector3(0f, 0.5f, 0f) + this.RandomedOffset;
                        break;

                    case MapObjectLooker.PivotModes.TopSomeMore:
                        // The 0.5 lift is in world units, so it does not follow the sub-sector's
                        // scale.
                        position = ((topLeft + topRight) / 2f) + new Vector3(0f, 0.5f, 0f);
                        break;
                }
                // Every pivot gets this 1.25 drop, so Top ends below the mesh's top edge.
                this.CacheMonobehavior.CachedTransform.position = new Vector3(position.x, position.y - 1.25f, position.z);
                // The target's rotation is never read.
                this.CacheMonobehavior.CachedTransform.rotation = Quaternion.Euler(new Vector3(0f, 45f, 0f));
            }
        }

        public CacheMonobehavior CacheMonobehavior { get; protected set; }

        public LockedSubSectorView Target
        {
            get
            {
                return this._target;
            }
            set
            {
                this._target = value;
            }
        }

        public MapObjectLooker.PivotModes Pivot
        {
            get
            {
                return this._pivot;
            }
            set
            {
                this._pivot = value;
                // Reassigning Random draws a new offset each time, so the marker can jump even
                // when the pivot did not change.
                if (value == MapObjectLooker.PivotModes.Random)
                {
                    // Only x and y vary, each between -1 and 1; z stays 0.
                    this.RandomedOffset = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f);
                }
            }
        }
    }
}
