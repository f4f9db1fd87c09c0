/*
 * Keeps a UI marker attached to a map object's mesh. Each LateUpdate it first sets the marker's
 * scale. It then picks a point on the target's mesh bounds according to Pivot, converts that point
 * to world space through the target's transform, adds TargetCustomOffset, and copies or overrides
 * the rotation. Bounds come from the construction-animation mesh when one exists, else from a road
 * view's own mesh filter, else from the target's mesh filter. Because it runs in LateUpdate, it
 * reads the target's transform after that frame's Update calls have moved it. Subclasses may
 * replace LateUpdate, and UpdateLookerPosition can be called directly to snap the marker at once.
 */
namespace AllaVex.Engine.UI.Components
{
    using Assets.LanraRa.Utilities;
    using Assets.Scripts.Engine.BuildingSystem.MapObjects;
    using AllaVex.Engine.BuildingSystem.MapObjects;
    using AllaVex.GameLogic.BuildingSystem.CityCamera.Models.Api;
    using strange.extensions.mediation.impl;
    using System;
    using UnityEngine;

    public class MapObjectLooker : View
    {
        [SerializeField]
        protected MapObjectView _target;
        [SerializeField]
        protected PivotModes _pivot;
        /// <summary>
        /// The default curve maps zoom percent 0 to a factor of 1 and percent 1 to 0.85; it is read
        /// only when AdaptToCameraZoom is set.
        /// </summary>
        public AnimationCurve AdaptingScaleCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 1f), new Keyframe(1f, 0.85f) });
        public bool AdaptToCameraZoom;
        /// <summary>
        /// Added to the top-middle point only under the Random pivot; nothing in this class assigns
        /// it.
        /// </summary>
        public Vector3 RandomedOffset = Vector3.zero;
        /// <summary>
        /// While left at zero, the target's rotation is copied; any other value is used as Euler
        /// angles instead.
        /// </summary>
        public Vector3 TargetCustomRotation = Vector3.zero;
        public Vector3 TargetCustomOffset = Vector3.zero;
        /// <summary>
        /// While left at Vector3.one and zoom adaptation is off, the target's local scale is copied
        /// instead.
        /// </summary>
        public Vector3 TargetCustomScale = Vector3.one;

        /// <summary>
        /// Creates the cached-transform wrapper that every positioning step writes through.
        /// </summary>
        protected override void Awake()
        {
            this.CacheMonobehavior = new CacheMonobehavior(this);
        }

        [Inject]
        public ICamera jCamera { get; set; }

        protected virtual void LateUpdate()
        {
            UpdateLookerPosition();
        }

        /// <summary>
        /// Does nothing while Target is null.
        /// </summary>
        public void UpdateLookerPosition()
        {
            float scale;
            Vector3 position;
            if (Target != null)
            {
                if (this.AdaptToCameraZoom)
                {
                    // Example: CurrentZoom 20, MinZoom 10 and CurrentZoomPercent 1 give 20 / 10 ×
                    // 0.85 = 1.7, which is then multiplied into TargetCustomScale.
                    scale = (this.jCamera.CurrentZoom / this.jCamera.MinZoom) * this.AdaptingScaleCurve.Evaluate(this.jCamera.CurrentZoomPercent);
                    this.CacheMonobehavior.CachedTransform.localScale = this.TargetCustomScale * scale;
                }
                else
                {
                    this.CacheMonobehavior.CachedTransform.localScale = (this.TargetCustomScale != Vector3.one) ? this.TargetCustomScale : this.Target.CacheMonobehavior.CachedTransform.localScale;
                }
                // Fallback, kept only for a Pivot value outside the cases below.
                position = this.Target.CacheMonobehavior.CachedTransform.position;
                Bounds bounds;
                // The construction-animation mesh wins while it exists, so the marker follows that
                // mesh's extent while it is present.
                if (this.Target.ConstractAnimationsComponent != null && this.Target.ConstractAnimationsComponent.ConstractAnimationView != null)
                {
                    bounds = this.Target.ConstractAnimationsComponent.ConstractAnimationView.CacheMonobehavior.GetCacheComponent<MeshFilter>().mesh.bounds;
                }
                else
                {
                    // Road views supply their own MeshFilter; every other target is asked for one
                    // through its cache.
                    RoadMapObjectView roadView = this.Target as RoadMapObjectView;
                    bounds = (roadView != null) ? roadView.MeshFilter.mesh.bounds : this.Target.CacheMonobehavior.GetCacheComponent<MeshFilter>().mesh.bounds;
                }
                Vector3 center = bounds.center;
                Vector3 extents = bounds.extents;
                // The four corners lie on the bounds face with the smallest local z, where top and
                // bottom follow local y and left and right follow local x. Example: center (0, 1,
                // 0) and extents (1, 1, 1) give a local topLeft of (-1, 2, -1) and a bottomRight
                // of (1, 0, -1) before transforming.
                Vector3 topLeft = this.Target.CacheMonobehavior.CachedTransform.TransformPoint(new Vector3(center.x - extents.x, center.y + extents.y, center.z - extents.z));
                Vector3 topRight = this.Target.CacheMonobehavior.CachedTransform.TransformPoint(new Vector3(center.x + extents.x, center.y + extents.y, center.z - extents.z));
                Vector3 bottomLeft = this.Target.CacheMonobehavior.CachedTransform.TransformPoint(new Vector3(center.x - extents.x, center.y - extents.y, center.z - extents.z));
                Vector3 bottomRight = this.Target.CacheMonobehavior.CachedTransform.TransformPoint(new Vector3(center.x + extents.x, center.y - extents.y, center.z - extents.z));
                switch (this.Pivot)
                {
                    case PivotModes.Bottom:
                        position = (bottomRight + bottomLeft) / 2f;
                        break;

                    case PivotModes.Center:
                        // Uses the true centre of the box, which is not on the face used by the
                        // corner-based cases.
                        position = this.Target.CacheMonobehavior.CachedTransform.TransformPoint(bounds.center);
                        break;

                    case PivotModes.Top:
                        position = (topLeft + topRight) / 2f;
                        break;

                    case PivotModes.Left:
                        position = (topLeft + bottomLeft) / 2f;
                        break;

                    case PivotModes.Right:
                        position = (topRight + bottomRight) / 2f;
                        break;

                    case PivotModes.BottomLeft:
                        position = bottomLeft;
                        break;

                    case PivotModes.BottomRight:
                        position = bottomRight;
                        break;

                    case PivotModes.TopLeft:
                        position = topLeft;
                        break;

                    case PivotModes.TopRight:
                        position = topRight;
                        break;

                    case PivotModes.Random:
                        // RandomedOffset is added unchanged, so with its default of zero this
                        // gives the same point as Top.
                        position = ((topLeft + topRight) / 2f) + new Vector3(0f, 0f, 0f) + this.RandomedOffset;
                        break;

                    case PivotModes.TopSomeMore:
                        // These offsets are added in world units after the transform, so they do
                        // not scale or rotate with the target.
                        position = ((topLeft + topRight) / 2f) + new Vector3(0f, 0.2f, 0f);
                        break;

                    case PivotModes.TopMiddleRight:
                        position = ((topLeft + topRight) / 2f) + new Vector3(0.7f, 0.1f, 0f);
                        break;

                    // Gives the same point as Center.
                    case PivotModes.CenterRoad:
                        position = this.Target.CacheMonobehavior.CachedTransform.TransformPoint(bounds.center);
                        break;
                }
                this.CacheMonobehavior.CachedTransform.position = position + this.TargetCustomOffset;
                this.CacheMonobehavior.CachedTransform.rotation = (this.TargetCustomRotation == Vector3.zero) ? this.Target.CacheMonobehavior.CachedTransform.rotation : Quaternion.Euler(this.TargetCustomRotation);
            }
        }

        /// <summary>
        /// Set in Awake; the protected setter lets subclasses replace it.
        /// </summary>
        public CacheMonobehavior CacheMonobehavior { get; protected set; }

        public MapObjectView Target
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

        public PivotModes Pivot
        {
            get
            {
                return this._pivot;
            }
            set
            {
                this._pivot = value;
            }
        }

        /// <summary>
        /// Serialized fields store members by their numeric position, so inserting or reordering
        /// members changes what existing saved pivots resolve to.
        /// </summary>
        public enum PivotModes
        {
            Center,
            Bottom,
            Top,
            TopSomeMore,
            TopMiddleRight,
            Left,
            Right,
            BottomLeft,
            BottomRight,
            TopLeft,
            TopRight,
            Random,
            CenterRoad
        }
    }
}
