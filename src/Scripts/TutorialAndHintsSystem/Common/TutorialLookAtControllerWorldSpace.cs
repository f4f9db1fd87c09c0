/*
 * Frames a target by projecting its world-space corners through the main camera into viewport
 * space, then into canvas coordinates measured from the canvas centre. The cutout is centred on
 * that box and sized to it, plus offsets and padding. In Drag mode a second rect is framed over
 * DragTargetObject in the same way. Update repeats the placement every frame while the panel is
 * active and a target is stored. The first placement uses the object passed in, while later frames
 * use the base-chosen highlight, which may be its tap area.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialLookAtControllerWorldSpace : TutorialLookAtController
    {
        [Inject]
        public  IDebug              jDebug                      {get;set;}
        [SerializeField]
        private RectTransform       CanvasRect;

        [SerializeField]
        private RectTransform _rectTransformTarget;

        /// <summary>
        /// Reused buffer for GetWorldCorners to avoid allocating on every frame.
        /// </summary>
        private readonly Vector3[] _corners = new Vector3[4];

        public override void LookAtUIObject(GameObject gameObjectToLook, VeilParams param = null)
        {
            param = param ?? VeilParams.Default;
            SetPos(gameObjectToLook, param);
            base.LookAtUIObject(gameObjectToLook, param);
        }

        private void SetPos(GameObject gameObjectToLook, VeilParams veilParams)
        {
            Camera camera = Camera.main;
            SetPos(camera, gameObjectToLook, CachedRectTransform, veilParams);

            if (veilParams.PointerMode == PointerMode.Drag && veilParams.DragTargetObject != null)
            {
                // Placing the rect in the cutout's parent space lets its anchoredPosition be
                // computed like the cutout's. Reattaching with worldPositionStays true then keeps
                // it where it landed.
                _rectTransformTarget.SetParent(CachedRectTransform.parent, false);
                SetPos(camera,veilParams.DragTargetObject, _rectTransformTarget, veilParams);
                _rectTransformTarget.SetParent(CachedRectTransform,true);
            }
        }

        private void SetPos(Camera camera, GameObject objectToLook, RectTransform rectTransformLooking, VeilParams veilParams)
        {
            var rect = objectToLook.GetComponent<RectTransform>();
            Vector3 bottomLeftPoint = Vector3.zero, topRightPoint = Vector3.zero;

            if (rect == null)
            {
                // Without a RectTransform the box is a single point, so only offsets and padding
                // give it size.
                bottomLeftPoint = topRightPoint = camera.WorldToViewportPoint(objectToLook.transform.position);
            }
            else
            {
                rect.GetWorldCorners(_corners);
                // Unity fills corners bottom-left, top-left, top-right, bottom-right, so indices 0
                // and 2 are opposite corners.
                var topLeftPoint = _corners[0];
                var bottomRightPoint = _corners[2];

                bottomLeftPoint = camera.WorldToViewportPoint(topLeftPoint);
                topRightPoint = camera.WorldToViewportPoint(bottomRightPoint);
            }
            
            // OffsetMin pushes the lower corner outward and OffsetMax the upper corner, enlarging
            // the box on all sides.
            Vector2 bottomLeftPointRel = GetScreenPos(bottomLeftPoint, CanvasRect) - veilParams.OffsetMin;
            Vector2 topRightPointRel = GetScreenPos(topRightPoint, CanvasRect) + veilParams.OffsetMax;
            Vector2 sizeDelta = topRightPointRel - bottomLeftPointRel;

            // Canvas 1000x500 with viewport corners (0.25,0.5) and (0.75,0.75) and zero offsets
            // gives (-250,0) and (250,125). The size is (500,125) and the centre is (0,62.5).
            rectTransformLooking.anchoredPosition = bottomLeftPointRel + sizeDelta / 2;
            rectTransformLooking.sizeDelta = new Vector2(sizeDelta.x, sizeDelta.y) + _padding;
        }

        private Vector2 GetScreenPos(Vector3 viewPortPos, RectTransform canvasRect)
        {
            // Viewport 0.5 maps to 0, so the results are relative to the canvas centre.
            return new Vector2(viewPortPos.x * canvasRect.sizeDelta.x - CanvasRect.sizeDelta.x * 0.5f,
                               viewPortPos.y * canvasRect.sizeDelta.y - CanvasRect.sizeDelta.y * 0.5f);
        }

        protected void Update()
        {
            if (CacheMonobehavior.CachedGameObject.activeSelf && _targetHighlight != null)
            {
                SetPos(_targetHighlight, _targetVeilParams);
            }
        }
    }
}
