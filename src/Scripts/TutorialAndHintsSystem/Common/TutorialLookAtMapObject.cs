/*
 * Frames a map object by its mesh bounds. Unlike the other controllers, it calls the base
 * LookAtUIObject before positioning. Two opposite corners of the mesh's local bounds are
 * transformed to world space, projected through the main camera into viewport space and converted
 * into canvas-centred coordinates. The cutout is centred on that box and sized to it plus offsets
 * and padding. The target must carry a MapObjectView with a cached MeshFilter. Update repeats the
 * placement every frame while the panel is active and a target is stored.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialLookAtMapObject : TutorialLookAtController
    {
        [Inject]
        public IDebug jDebug { get; set; }
        public RectTransform CanvasRect;

        public override void LookAtUIObject(GameObject objectToHighlight, VeilParams param = null)
        {
            param = param ?? VeilParams.Default;
            base.LookAtUIObject(objectToHighlight, param);
            SetPosition(objectToHighlight, param);
        }

        private void SetPosition(GameObject objectToHighlight, VeilParams param)
        {
            var camera = Camera.main;
            MapObjectView mapObjectView = objectToHighlight.GetComponent<MapObjectView>();
            Bounds bounds = mapObjectView.CacheMonobehavior.GetCacheComponent<MeshFilter>().mesh.bounds;

            Vector3 center = bounds.center;
            Vector3 extents = bounds.extents;

            // Both corners lie on the bounds face at center.z - extents.z, at opposite x and y
            // extremes, and are carried into world space by the object's transform.
            var topLeftPoint = mapObjectView.CacheMonobehavior.CachedTransform.TransformPoint(new Vector3(center.x + extents.x, center.y + extents.y, center.z - extents.z));
            var bottomRightPoint = mapObjectView.CacheMonobehavior.CachedTransform.TransformPoint(new Vector3(center.x - extents.x, center.y - extents.y, center.z - extents.z));

            //Converting points to viewport space
            Vector3 bottomLeftPoint = camera.WorldToViewportPoint(bottomRightPoint);
            Vector3 tapLeftPoint = camera.WorldToViewportPoint(topLeftPoint);

            // The (-x,-y) corner feeds the lower end and the (+x,+y) corner the upper end. If the
            // camera put them in the other screen order, sizeDelta would be negative.
            Vector2 bottomLeftPointRel = GetScreenPos(bottomLeftPoint, CanvasRect) - param.OffsetMin;
            Vector2 topRightPointRel = GetScreenPos(tapLeftPoint, CanvasRect) + param.OffsetMax;
            Vector2 sizeDelta = topRightPointRel - bottomLeftPointRel;

            // This is the same centring arithmetic as the world-space controller: the centre is
            // the lower point plus half the size.
            CachedRectTransform.anchoredPosition = bottomLeftPointRel + sizeDelta / 2;
            CachedRectTransform.sizeDelta = new Vector2(sizeDelta.x, sizeDelta.y) + _padding;
        }

        private Vector2 GetScreenPos(Vector3 viewPortPos, RectTransform canvasRect)
        {
            // Viewport 0.5 maps to 0, so for a 1000-wide canvas x = 0.25 gives -250.
            return new Vector2(viewPortPos.x * canvasRect.sizeDelta.x - CanvasRect.sizeDelta.x * 0.5f,
                               viewPortPos.y * canvasRect.sizeDelta.y - CanvasRect.sizeDelta.y * 0.5f);
        }

        protected void Update()
        {
            if (CacheMonobehavior.CachedGameObject.activeSelf && _targetHighlight != null)
            {
                SetPosition(_targetHighlight, _targetVeilParams);
            }
        }
    }
}
