/*
 * Builds a fixed-depth quadtree of pooled map quads over the root bounds and finds the quad that
 * contains a point. The constructor makes one list per depth and registers the root at depth 0.
 * AddChilds then splits each quad into four children, taking each one from the pool through
 * AddChild, which also sets its grid cell and tile order and appends it to DepthQuads. At
 * _minDepth, children whose cell lies outside the minimum horizontal or vertical count come back
 * null, and AddChilds ignores null parents, so those branches end there. GetPointQuad walks down
 * from the root through the children whose bounds contain the point.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities.Pulls;
using UnityEngine;

namespace AllaVex.Engine.EnviromentMap
{
    public class EnivromentMapQuadTree
    {
        private Transform _parent;
        private IObjectsPull _quadsPull;
        private int _minDepth;
        private int _minHorizontalQuadsCount;
        private int _minVerticalQuadsCount;

        public EnivromentMapQuadTree(
            MapQuad rootObject, 
            int minDepth, 
            int maxDepth, 
            Transform parent, 
            IObjectsPull quadsPull, 
            int minHorizontalQuadsCount, 
            int minVerticalQuadsCount)
        {
            RootObject = rootObject;
            _parent = parent;
            _quadsPull = quadsPull;
            _minDepth = minDepth;
            _minHorizontalQuadsCount = minHorizontalQuadsCount;
            _minVerticalQuadsCount = minVerticalQuadsCount;

            // AddChild writes straight into DepthQuads[depth], so a list must exist for every
            // depth from 0 through maxDepth before any child is built.
            for (int i = 0; i <= maxDepth; i++)
            {
                DepthQuads.Add(i, new List<MapQuad>());
            }

            DepthQuads[0].Add(RootObject);
            AddChilds(RootObject, 0, maxDepth);
        }

        public MapQuad RootObject { get; set; }

        public Dictionary<int, List<MapQuad>> DepthQuads = new Dictionary<int, List<MapQuad>>();

        private void AddChilds(MapQuad parent, int currentDeph, int targetDeph)
        {
            if (parent == null)
            {
                return;
            }

            parent.Depth = currentDeph;
            // AddChild has already set tilesOrder when the quad was created; this overwrites it
            // with -1 for every level coarser than _minDepth.
            if (currentDeph < _minDepth)
            {
                parent.tilesOrder = -1;
            }

            int currentDepth = currentDeph + 1;
            // The parent's extents (half its size) become each child's full size, and the child
            // centres sit a quarter of the parent size from the parent centre. For example, a
            // parent centred at 0 with size 8 has extents of 4, so halfSize is 2, the children are
            // centred at ±2 and each has size 4.
            Vector3 halfSize = parent.Bounds.extents * .5f;
            Vector3 newSize = parent.Bounds.extents;

            Vector3 center = parent.Bounds.center;
            // depthPow2 is the number of cells per side at the child depth; for depth 3 it is 8.
            int depthPow2 = (int)Mathf.Pow(2, currentDepth);

            parent.LeftBottomChild = AddChild(currentDepth, center + new Vector3(-halfSize.x, -halfSize.y), newSize, depthPow2, parent);
            parent.LeftTopChild = AddChild(currentDepth, center + new Vector3(-halfSize.x, +halfSize.y), newSize, depthPow2, parent);
            parent.RightTopChild = AddChild(currentDepth, center + new Vector3(+halfSize.x, halfSize.y), newSize, depthPow2, parent);
            parent.RightBottomChild = AddChild(currentDepth, center + new Vector3(+halfSize.x, -halfSize.y), newSize, depthPow2, parent);

            // Recursion stops once the children reach targetDeph, so the leaves sit at that depth.
            if (currentDepth < targetDeph)
            {
                AddChilds(parent.LeftBottomChild, currentDepth, targetDeph);
                AddChilds(parent.LeftTopChild, currentDepth, targetDeph);
                AddChilds(parent.RightTopChild, currentDepth, targetDeph);
                AddChilds(parent.RightBottomChild, currentDepth, targetDeph);
            }
        }

        private MapQuad AddChild(int depth, Vector3 center, Vector3 size, int depthPow2, MapQuad parent)
        {
            // The cell step comes from the root size, not the parent size. For example, with a
            // root min.x of -8, a size of 16 and depth 2, xStep is 4, and a child centred at x =
            // -6 gives (−6+8)/4 = 0.5, which floors to cell 0.
            float xStep = RootObject.Bounds.size.x / depthPow2;
            float yStep = RootObject.Bounds.size.y / depthPow2;

            int x = Mathf.FloorToInt((center.x + Mathf.Abs(RootObject.Bounds.min.x)) / xStep);
            int y = Mathf.FloorToInt((center.y + Mathf.Abs(RootObject.Bounds.min.y)) / yStep);

            // This flips the row index so that row 0 is the top row. At depth 1, an upper-half
            // child with y = 1 becomes 2−1−1 = 0.
            y = depthPow2 - y - 1;
            // Pruning happens only at exactly _minDepth; deeper levels never test the limits.
            if (depth == _minDepth)
            {
                if (x >= _minHorizontalQuadsCount || y >= _minVerticalQuadsCount)
                {
                    return null;
                }
            }

            MapQuad added = (MapQuad)_quadsPull.GetInstance();
            // This is a row-major index in a grid whose width is _minHorizontalQuadsCount scaled
            // by 2^(depth−_minDepth). With _minDepth 2 and a count of 3, at depth 2 with y=1 and
            // x=2 it gives 4 − 1·1 + 2 = 5, which is 1·3+2. At depth 3 each row counts as 8 − 2 =
            // 6 cells wide.
            added.tilesOrder = (y * depthPow2) - (int)((Mathf.Pow(2, _minDepth) - _minHorizontalQuadsCount) * (Mathf.Pow(2, depth - _minDepth) * y)) + x;
            added.cellX = x;
            added.cellY = y;
            added.CacheMonobehavior.CachedTransform.SetParent(_parent);
            added.Depth = depth;
            added.Bounds = new Bounds(center, size);
            added.CacheMonobehavior.CachedTransform.localEulerAngles = Vector3.zero;
            added.Parent = parent;
            // The quad is activated, but its renderer stays off.
            added.CacheMonobehavior.CachedRender.enabled = false;
            added.CacheMonobehavior.CachedGameObject.SetActive(true);

            DepthQuads[depth].Add(added);
            return added;
        }

        /// <summary>
        /// With the default depth of -1, no quad's Depth matches, so the search runs down until it
        /// reaches a quad that reports no children.
        /// </summary>
        public MapQuad GetPointQuad(Vector3 point, int depth = -1)
        {
            return GetPointQuad(RootObject, point, depth);
        }

        private MapQuad GetPointQuad(MapQuad obj, Vector3 point, int depth)
        {
            // Children are tried in the order left-bottom, left-top, right-top, right-bottom. A
            // point that falls inside more than one child's bounds goes to the first of them.
            if (obj.Bounds.Contains(point))
            {
                if (depth == obj.Depth || obj.IsContainsChilds == false)
                {
                    return obj;
                }

                var result = GetPointQuad(obj.LeftBottomChild, point, depth);
                if (result != null)
                {
                    return result;
                }

                result = GetPointQuad(obj.LeftTopChild, point, depth);
                if (result != null)
                {
                    return result;
                }

                result = GetPointQuad(obj.RightTopChild, point, depth);
                if (result != null)
                {
                    return result;
                }

                return GetPointQuad(obj.RightBottomChild, point, depth);
            }

            return null;
        }
    }
}
