// Stand-in for UnityEngine (Unity is not rebuilt): RectTransform, the Transform of UI objects. Its rectangle is
// computed for real from the anchors, pivot and sizeDelta against the parent's rectangle (no layout pass runs);
// anchoredPosition is a view on localPosition, as in Unity.
using System;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }

        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get => _anchorMin;
            set { var p = anchoredPosition; _anchorMin = value; anchoredPosition = p; }
        }

        public Vector2 anchorMax
        {
            get => _anchorMax;
            set { var p = anchoredPosition; _anchorMax = value; anchoredPosition = p; }
        }

        public Vector2 pivot
        {
            get => _pivot;
            set { var p = anchoredPosition; _pivot = value; anchoredPosition = p; }
        }

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set => _sizeDelta = value;
        }

        /// <summary>The pivot's position relative to the anchor reference point, in the parent's space.</summary>
        public Vector2 anchoredPosition
        {
            // Here the stored value is localPosition and anchoredPosition is derived from the
            // parent's current rect. In Unity it is the other way round: anchoredPosition is kept
            // and localPosition follows the parent's rect. Example: anchors (1,1) and pivot 0.5,
            // with a parent 100 wide whose pivot is 0.5, give a reference x of -50 + 100 = 50, so
            // a localPosition x of 60 reads as 10. If the parent widens to 200, the reference
            // becomes -100 + 200 = 100. Here anchoredPosition then reads -40, whereas Unity would
            // keep 10 and move localPosition to 110.
            get
            {
                var lp = localPosition;
                var r = AnchorReferencePoint();
                return new Vector2(lp.x - r.x, lp.y - r.y);
            }
            set
            {
                var r = AnchorReferencePoint();
                var lp = localPosition;
                localPosition = new Vector3(r.x + value.x, r.y + value.y, lp.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set
            {
                anchoredPosition = new Vector2(value.x, value.y);
                var lp = localPosition;
                localPosition = new Vector3(lp.x, lp.y, value.z);
            }
        }

        public Vector2 offsetMin
        {
            get
            {
                var a = anchoredPosition;
                return new Vector2(a.x - _sizeDelta.x * _pivot.x, a.y - _sizeDelta.y * _pivot.y);
            }
            set
            {
                var offset = value - offsetMin;
                _sizeDelta -= offset;
                anchoredPosition += new Vector2(offset.x * (1f - _pivot.x), offset.y * (1f - _pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get
            {
                var a = anchoredPosition;
                return new Vector2(a.x + _sizeDelta.x * (1f - _pivot.x), a.y + _sizeDelta.y * (1f - _pivot.y));
            }
            set
            {
                var offset = value - offsetMax;
                _sizeDelta += offset;
                anchoredPosition += new Vector2(offset.x * _pivot.x, offset.y * _pivot.y);
            }
        }

        /// <summary>The rectangle in this transform's local space (pivot at the origin).</summary>
        public Rect rect
        {
            get
            {
                var size = RectSize();
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            var r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            var parentSize = ParentSize();
            var s = _sizeDelta;
            s[i] = size - parentSize[i] * (_anchorMax[i] - _anchorMin[i]);
            _sizeDelta = s;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            var min = _anchorMin; min[axis] = anchor; _anchorMin = min;
            var max = _anchorMax; max[axis] = anchor; _anchorMax = max;
            var s = _sizeDelta; s[axis] = size; _sizeDelta = s;
            var p = anchoredPosition;
            p[axis] = end ? -inset - size * (1f - _pivot[axis]) : inset + size * _pivot[axis];
            anchoredPosition = p;
        }

        /// <summary>
        /// Empty body here, since nothing is cached: rect, corners and anchoredPosition are
        /// computed from the current fields on each read. In Unity this call recalculates the
        /// stored rect.
        /// </summary>
        public void ForceUpdateRectTransforms() { }

        private Vector2 ParentSize()
        {
            var p = parent as RectTransform;
            return p == null ? Vector2.zero : p.RectSize();
        }

        private Vector2 RectSize()
        {
            var ps = ParentSize();
            return new Vector2(ps.x * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x,
                               ps.y * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y);
        }

        private Vector2 AnchorReferencePoint()
        {
            var p = parent as RectTransform;
            if (p == null) return Vector2.zero;
            var pr = p.rect;
            return new Vector2(pr.xMin + pr.width * Mathf.Lerp(_anchorMin.x, _anchorMax.x, _pivot.x),
                               pr.yMin + pr.height * Mathf.Lerp(_anchorMin.y, _anchorMax.y, _pivot.y));
        }
    }
}
