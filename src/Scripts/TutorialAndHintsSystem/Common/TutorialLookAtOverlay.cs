/*
 * Frames a target without camera projection. The cutout is briefly parented under the target, its
 * anchors are stretched over the target's rect with offsets added, and it is then returned to its
 * old parent and sibling slot. In Drag mode a second rect is framed over DragTargetObject the same
 * way. Update calls the positioning every frame, but work is skipped unless the target's position
 * or the screen width changed.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialLookAtControllerOverlay : TutorialLookAtController
    {
        [SerializeField]
        private RectTransform _rectTransformTarget;

        private int _lastScreenWidth;
        /// <summary>
        /// The width starts at 0, so the first call always recomputes. Only the main target's
        /// position is cached, so moving the drag target or changing params alone does not trigger
        /// a refresh.
        /// </summary>
        private Vector3 _lastGoPosition = Vector3.zero;

        public override void LookAtUIObject(GameObject gameObjectToLook, VeilParams param = null)
        {
            param = param ?? VeilParams.Default;
            SetPos(gameObjectToLook, param);
            base.LookAtUIObject(gameObjectToLook, param);
        }

        private void SetPos(GameObject gameObjectToLook, VeilParams param)
        {
            //If the GameObject doesn't update position and the screen size doesn't change we don't recalculate
            if (gameObjectToLook.transform.position != _lastGoPosition || _lastScreenWidth != Screen.width)
            {
                SetPos(gameObjectToLook, CachedRectTransform, param);
                if (param.PointerMode == PointerMode.Drag && param.DragTargetObject != null)
                {
                    SetPos(param.DragTargetObject, _rectTransformTarget, param);
                }

                _lastGoPosition = gameObjectToLook.transform.position;
                _lastScreenWidth = Screen.width;
            }
        }

        private void SetPos(GameObject objectToLook, RectTransform rectTransformLooking, VeilParams veilParams)
        {
            Transform parent = rectTransformLooking.parent;
            int siblingIndex = rectTransformLooking.GetSiblingIndex();
            
            // Under the target, the anchors below are measured in the target's own rect space.
            rectTransformLooking.SetParent(objectToLook.transform);

            // Offsets are in anchor units, that is, fractions of the target size: an OffsetMin of
            // (0.1,0.1) extends the cutout 10% past each lower edge.
            rectTransformLooking.anchorMin = Vector2.zero - veilParams.OffsetMin;
            rectTransformLooking.anchorMax = Vector2.one + veilParams.OffsetMax;
            rectTransformLooking.anchoredPosition = Vector2.zero;
            rectTransformLooking.sizeDelta = Vector2.zero;
            rectTransformLooking.pivot = Vector2.one / 2;

            // Reparenting keeps the world rectangle. Restoring the sibling index keeps the draw
            // order unchanged.
            rectTransformLooking.SetParent(parent);
            rectTransformLooking.SetSiblingIndex(siblingIndex);
            // Scale is forced back to one after the world-preserving reparent adjusted it, and
            // only then is the padding added to the size.
            rectTransformLooking.localScale = Vector3.one;
            rectTransformLooking.sizeDelta += _padding;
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
