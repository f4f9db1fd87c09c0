/*
 * Builds and maintains a directed lane graph over the city's road tiles. Each tile contributes
 * four corner vertices, inner edges chosen by its tile type, and outer edges into neighbouring
 * tiles on its open sides. Build does a full rebuild from a grid, creating every tile's vertices
 * before any edges so that neighbour lookups by map position succeed. AddRoadView and
 * RemoveRoadView patch the graph one tile at a time and rewire that tile's neighbours. A separate
 * tile-level flood fill from the city exit vertex fills ReachableVertices, and only Build and
 * Refresh redo it.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.TrafficSystem.Graph;
using AllaVex.GameLogic.TrafficSystem.Road;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem
{
    /// <summary>
    /// The methods here keep every vertex in _vertices indexed in _verticesByPosition under its
    /// tile's position and corner. Every edge in _edges is also listed in _edgesByVertex under its
    /// start vertex.
    /// </summary>
    public class RoadsGraph : IGraph<RoadGraphNode, RoadGraphEdge>
    {
        /// <summary>
        /// Set by AddVertices from a Level 200 border road; null until then and after Clear, and
        /// used as the start of the reachability search.
        /// </summary>
        private RoadGraphNode _cityExitVertex;
        private RoadGraphNode _cityEnterVertex;
        private readonly HashSet<RoadGraphNode> _vertices = new HashSet<RoadGraphNode>();
        private readonly HashSet<RoadGraphEdge> _edges = new HashSet<RoadGraphEdge>();
        /// <summary>
        /// Supplies per-tile-type corner offsets; Build must set it before AddRoadView or
        /// RemoveRoadView, which read it through AddVertices and UpdateVertices.
        /// </summary>
        private TrafficConfig _trafficConfig;

        /// <summary>
        /// Map position to that tile's four corner vertices; AddRoadView and RemoveRoadView treat
        /// the presence of a key as the tile being in the graph.
        /// </summary>
        private readonly Dictionary<Vector2, Dictionary<Directions, RoadGraphNode>> _verticesByPosition =
            new Dictionary<Vector2, Dictionary<Directions, RoadGraphNode>>();

        /// <summary>
        /// Outgoing edges per start vertex; a vertex with no outgoing edges has no entry at all.
        /// </summary>
        private readonly Dictionary<RoadGraphNode, List<RoadGraphEdge>> _edgesByVertex =
            new Dictionary<RoadGraphNode, List<RoadGraphEdge>>();

        /// <summary>
        /// Returned directly by ReachableVertices, so callers holding the list see it cleared and
        /// refilled on the next Build or Refresh.
        /// </summary>
        private readonly List<RoadGraphNode> _reachableVertices = new List<RoadGraphNode>();

        /// <summary>
        /// Tiles already visited by the flood fill; kept as a field and cleared at the start of
        /// each search.
        /// </summary>
        private readonly HashSet<RoadMapObjectView> _visitedRoadViews = new HashSet<RoadMapObjectView>();

        public IEnumerable<RoadGraphNode> Vertices
        {
            get { return _vertices; }
        }

        public IEnumerable<RoadGraphEdge> Edges
        {
            get { return _edges; }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, and null rather than an empty list for a
        /// vertex with no outgoing edges.
        /// </summary>
        public IList<RoadGraphEdge> GetEdges(RoadGraphNode start)
        {
            List<RoadGraphEdge> edges;
            if (_edgesByVertex.TryGetValue(start, out edges))
            {
                return edges;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Linear scan over start's outgoing edges comparing End by reference; returns the first
        /// match, or null if start has no edges or none reach end.
        /// </summary>
        public RoadGraphEdge GetEdge(RoadGraphNode start, RoadGraphNode end)
        {
            List<RoadGraphEdge> edges;
            if (_edgesByVertex.TryGetValue(start, out edges))
            {
                foreach (RoadGraphEdge edge in edges)
                {
                    if (edge.End == end)
                    {
                        return edge;
                    }
                }
            }
            return null;
        }

        public List<RoadGraphNode> ReachableVertices
        {
            get { return _reachableVertices; }
        }

        public RoadGraphNode CityExitVertex
        {
            get { return _cityExitVertex; }
        }

        public RoadGraphNode CityEnterVertex
        {
            get { return _cityEnterVertex; }
        }

        public void Build(RoadViewGrid grid, TrafficConfig trafficConfig)
        {
            // Stored before Clear, which leaves the config untouched.
            _trafficConfig = trafficConfig;
            Clear();
            // All vertices are created in a first pass because AddAdjacentEdges indexes the
            // neighbour's vertices by position and would throw KeyNotFoundException if that
            // neighbour had not been added yet.
            foreach (RoadMapObjectView roadView in grid.Roads)
            {
                AddVertices(roadView);
            }
            foreach (RoadMapObjectView roadView in grid.Roads)
            {
                AddInnerEdges(roadView);
                AddOuterEdges(roadView);
            }
            // If no Level 200 border road was found, the exit vertex is null and the reachable
            // list stays empty.
            SearchReachableVertices(_cityExitVertex);
        }

        public void Clear()
        {
            _vertices.Clear();
            _edges.Clear();
            _verticesByPosition.Clear();
            _edgesByVertex.Clear();
            _reachableVertices.Clear();
            _visitedRoadViews.Clear();
            _cityExitVertex = null;
            _cityEnterVertex = null;
        }

        /// <summary>
        /// Recomputes reachability only and leaves vertices and edges as they are; AddRoadView and
        /// RemoveRoadView do not redo this themselves.
        /// </summary>
        public void Refresh()
        {
            SearchReachableVertices(_cityExitVertex);
        }

        public void AddRoadView(RoadMapObjectView roadView)
        {
            // A tile already present at this map position is ignored, so adding the same road
            // twice creates no second set of vertices; without this, Dictionary.Add in AddVertices
            // would throw.
            if (_verticesByPosition.ContainsKey(roadView.MapObjectPosition))
            {
                return;
            }
            AddVertices(roadView);
            AddInnerEdges(roadView);
            AddOuterEdges(roadView);
            // Each neighbour's outgoing edges are dropped and rebuilt from its current
            // RoadTileType. Since AddOuterEdges only adds edges leaving a tile, this is also where
            // edges from a neighbour into this tile can be created.
            UpdateAdjacentRoadViews(roadView);
        }

        public void RemoveRoadView(RoadMapObjectView roadView)
        {
            if (!_verticesByPosition.ContainsKey(roadView.MapObjectPosition))
            {
                return;
            }
            // Edges go first while the position is still indexed, because RemoveEdges finds the
            // tile's vertices through _verticesByPosition.
            RemoveEdges(roadView);
            RemoveVertices(roadView);
            UpdateAdjacentRoadViews(roadView);
        }

        /// <summary>
        /// Drops only edges that start at this tile's vertices; edges stored under other vertices
        /// that end here are left in place.
        /// </summary>
        private void RemoveEdges(RoadMapObjectView roadView)
        {
            IDictionary<Directions, RoadGraphNode> verticesByDirection = GetVerticesByMapPosition(roadView.MapObjectPosition);
            foreach (KeyValuePair<Directions, RoadGraphNode> kvp in verticesByDirection)
            {
                List<RoadGraphEdge> edges;
                if (_edgesByVertex.TryGetValue(kvp.Value, out edges))
                {
                    foreach (RoadGraphEdge edge in edges)
                    {
                        _edges.Remove(edge);
                    }
                    _edgesByVertex.Remove(kvp.Value);
                }
            }
        }

        /// <summary>
        /// Removes the tile's vertices from both _vertices and the position index, and does nothing
        /// when the position is not indexed.
        /// </summary>
        private void RemoveVertices(RoadMapObjectView roadView)
        {
            IDictionary<Directions, RoadGraphNode> verticesByDirection = GetVerticesByMapPosition(roadView.MapObjectPosition);
            if (verticesByDirection != null)
            {
                foreach (KeyValuePair<Directions, RoadGraphNode> kvp in verticesByDirection)
                {
                    _vertices.Remove(kvp.Value);
                }
                _verticesByPosition.Remove(roadView.MapObjectPosition);
            }
        }

        /// <summary>
        /// For each neighbour, in this order: drop its outgoing edges, reapply corner offsets for
        /// its current tile type, then rebuild its inner and outer edges.
        /// </summary>
        private void UpdateAdjacentRoadViews(RoadMapObjectView roadView)
        {
            foreach (KeyValuePair<Directions, RoadMapObjectView> kvp in roadView.Adjacent)
            {
                RemoveEdges(kvp.Value);
                UpdateVertices(kvp.Value);
                AddInnerEdges(kvp.Value);
                AddOuterEdges(kvp.Value);
            }
        }

        private void UpdateVertices(RoadMapObjectView roadView)
        {
            RoadTileNodeConfig config = _trafficConfig.GetRoadTileNodeConfig(roadView.RoadTileType);
            IDictionary<Directions, RoadGraphNode> verticesByDirection = GetVerticesByMapPosition(roadView.MapObjectPosition);
            foreach (KeyValuePair<Directions, RoadGraphNode> kvp in verticesByDirection)
            {
                Vector3 worldOffset = config.GetOffset(kvp.Key);
                // Only WorldPosition changes; the node instance is kept, so IsBlocked, OccupiedBy
                // and any references held elsewhere survive the update.
                kvp.Value.SetOffset(worldOffset);
            }
        }

        /// <summary>
        /// Returns the live inner dictionary, or null when no tile is indexed at that position.
        /// </summary>
        public IDictionary<Directions, RoadGraphNode> GetVerticesByMapPosition(Vector2 mapPosition)
        {
            Dictionary<Directions, RoadGraphNode> vertices;
            if (_verticesByPosition.TryGetValue(mapPosition, out vertices))
            {
                return vertices;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Creates one node per corner, positions each with the tile type's configured offset, and
        /// indexes the four under the tile's map position.
        /// </summary>
        private void AddVertices(RoadMapObjectView roadView)
        {
            RoadTileNodeConfig config = _trafficConfig.GetRoadTileNodeConfig(roadView.RoadTileType);
            RoadGraphNode leftBottom = new RoadGraphNode(roadView, config.LeftBottom, Directions.LeftBottom);
            _vertices.Add(leftBottom);
            RoadGraphNode rightBottom = new RoadGraphNode(roadView, config.RightBottom, Directions.RightBottom);
            _vertices.Add(rightBottom);
            RoadGraphNode leftTop = new RoadGraphNode(roadView, config.LeftTop, Directions.LeftTop);
            _vertices.Add(leftTop);
            RoadGraphNode rightTop = new RoadGraphNode(roadView, config.RightTop, Directions.RightTop);
            _vertices.Add(rightTop);
            var verticesByDirection = new Dictionary<Directions, RoadGraphNode>(new DirectionsComparer())
            {
                {Directions.LeftBottom, leftBottom},
                {Directions.RightBottom, rightBottom},
                {Directions.LeftTop, leftTop},
                {Directions.RightTop, rightTop}
            };
            // Dictionary.Add throws ArgumentException if this position is already indexed.
            _verticesByPosition.Add(roadView.MapObjectPosition, verticesByDirection);
            // Only roads whose model Level is 200 can set the exit and enter vertices; every other
            // tile stops here.
            if (roadView.MapObjectModel.Level != 200)
            {
                return;
            }
            // Positions are rounded so the border comparisons below are integer tests.
            int x = Mathf.RoundToInt(roadView.MapObjectPosition.x);
            int y = Mathf.RoundToInt(roadView.MapObjectPosition.y);
            // Borders are tested in the order x = 0, y = 0, x = Width - 1, y = Height - 1, and the
            // first match wins, so a tile at (0, 0) takes the x = 0 branch. With several such
            // roads, the one processed last sets the fields. A Level 200 road on no border leaves
            // them unchanged.
            if (x == 0)
            {
                _cityExitVertex = leftTop;
                _cityEnterVertex = leftBottom;
            }
            else if (y == 0)
            {
                _cityExitVertex = leftBottom;
                _cityEnterVertex = rightBottom;
            }
            else if (x == roadView.CityMap.MapSize.Width - 1)
            {
                _cityExitVertex = rightBottom;
                _cityEnterVertex = rightTop;
            }
            else if (y == roadView.CityMap.MapSize.Height - 1)
            {
                _cityExitVertex = rightTop;
                _cityEnterVertex = leftTop;
            }
        }

        /// <summary>
        /// Every inner edge is one of the four in the cycle LeftTop → LeftBottom → RightBottom →
        /// RightTop → LeftTop, so lanes inside a tile always run the same way round. Intersection,
        /// T-side and CityEnter tiles get the whole cycle. Dead ends get three of its edges, while
        /// straights and turns get two. Tile types not listed get no inner edges.
        /// </summary>
        private void AddInnerEdges(RoadMapObjectView roadView)
        {
            // Indexer throws KeyNotFoundException if AddVertices has not run for this tile.
            Dictionary<Directions, RoadGraphNode> directionVertices = _verticesByPosition[roadView.MapObjectPosition];
            switch (roadView.RoadTileType)
            {
                case RoadTileType.Intersection:
                case RoadTileType.Tside_LB_LT_RB:
                case RoadTileType.Tside_LT_LB_RT:
                case RoadTileType.Tside_RT_LT_RB:
                case RoadTileType.Tside_RB_LB_RT:
                case RoadTileType.CityEnter:
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftTop],
                        directionVertices[Directions.LeftBottom]);
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftBottom],
                        directionVertices[Directions.RightBottom]);
                    AddDirectionalEdge(
                        directionVertices[Directions.RightBottom],
                        directionVertices[Directions.RightTop]);
                    AddDirectionalEdge(
                        directionVertices[Directions.RightTop],
                        directionVertices[Directions.LeftTop]);
                    break;

                case RoadTileType.Straight_LB_RT:
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftBottom],
                        directionVertices[Directions.RightBottom]);
                    AddDirectionalEdge(
                        directionVertices[Directions.RightTop],
                        directionVertices[Directions.LeftTop]);
                    break;

                case RoadTileType.Straight_LT_RB:
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftTop],
                        directionVertices[Directions.LeftBottom]);
                    AddDirectionalEdge(
                        directionVertices[Directions.RightBottom],
                        directionVertices[Directions.RightTop]);
                    break;

                case RoadTileType.Deadlock_LB:
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftBottom],
                        directionVertices[Directions.RightBottom]);
                    AddDirectionalEdge(
                        directionVertices[Directions.RightBottom],
                        directionVertices[Directions.RightTop]);
                    AddDirectionalEdge(
                        directionVertices[Directions.RightTop],
                        directionVertices[Directions.LeftTop]);
                    break;

                case RoadTileType.Deadlock_RT:
                    AddDirectionalEdge(
                        directionVertices[Directions.RightTop],
                        directionVertices[Directions.LeftTop]);
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftTop],
                        directionVertices[Directions.LeftBottom]);
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftBottom],
                        directionVertices[Directions.RightBottom]);
                    break;

                case RoadTileType.Deadlock_LT:
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftTop],
                        directionVertices[Directions.LeftBottom]);
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftBottom],
                        directionVertices[Directions.RightBottom]);
                    AddDirectionalEdge(
                        directionVertices[Directions.RightBottom],
                        directionVertices[Directions.RightTop]);
                    break;

                case RoadTileType.Deadlock_RB:
                    AddDirectionalEdge(
                        directionVertices[Directions.RightBottom],
                        directionVertices[Directions.RightTop]);
                    AddDirectionalEdge(
                        directionVertices[Directions.RightTop],
                        directionVertices[Directions.LeftTop]);
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftTop],
                        directionVertices[Directions.LeftBottom]);
                    break;

                case RoadTileType.Turn_LB_LT:
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftBottom],
                        directionVertices[Directions.RightBottom]);
                    AddDirectionalEdge(
                        directionVertices[Directions.RightBottom],
                        directionVertices[Directions.RightTop]);
                    break;

                case RoadTileType.Turn_LB_RB:
                    AddDirectionalEdge(
                        directionVertices[Directions.RightBottom],
                        directionVertices[Directions.RightTop]);
                    AddDirectionalEdge(
                        directionVertices[Directions.RightTop],
                        directionVertices[Directions.LeftTop]);
                    break;

                case RoadTileType.Turn_LT_RT:
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftTop],
                        directionVertices[Directions.LeftBottom]);
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftBottom],
                        directionVertices[Directions.RightBottom]);
                    break;

                case RoadTileType.Turn_RB_RT:
                    AddDirectionalEdge(
                        directionVertices[Directions.RightTop],
                        directionVertices[Directions.LeftTop]);
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftTop],
                        directionVertices[Directions.LeftBottom]);
                    break;
            }
        }

        /// <summary>
        /// Connects this tile to neighbours on the sides its type lists. Only edges leaving this
        /// tile are added; the reverse edge comes from the neighbour's own AddOuterEdges call, if
        /// its type lists the facing side.
        /// </summary>
        private void AddOuterEdges(RoadMapObjectView roadView)
        {
            switch (roadView.RoadTileType)
            {
                case RoadTileType.Deadlock_LB:
                    AddAdjacentEdges(roadView, Directions.LeftBottom);
                    break;
                case RoadTileType.Deadlock_RT:
                    AddAdjacentEdges(roadView, Directions.RightTop);
                    break;
                case RoadTileType.Deadlock_LT:
                    AddAdjacentEdges(roadView, Directions.LeftTop);
                    break;
                case RoadTileType.Deadlock_RB:
                    AddAdjacentEdges(roadView, Directions.RightBottom);
                    break;
                case RoadTileType.Straight_LB_RT:
                    AddAdjacentEdges(roadView, Directions.LeftBottom);
                    AddAdjacentEdges(roadView, Directions.RightTop);
                    break;
                case RoadTileType.Straight_LT_RB:
                    AddAdjacentEdges(roadView, Directions.LeftTop);
                    AddAdjacentEdges(roadView, Directions.RightBottom);
                    break;
                case RoadTileType.Intersection:
                    AddAdjacentEdges(roadView, Directions.LeftTop);
                    AddAdjacentEdges(roadView, Directions.LeftBottom);
                    AddAdjacentEdges(roadView, Directions.RightTop);
                    AddAdjacentEdges(roadView, Directions.RightBottom);
                    break;
                case RoadTileType.CityEnter:
                    AddAdjacentEdges(roadView, Directions.LeftTop);
                    AddAdjacentEdges(roadView, Directions.LeftBottom);
                    AddAdjacentEdges(roadView, Directions.RightTop);
                    AddAdjacentEdges(roadView, Directions.RightBottom);
                    break;
                case RoadTileType.Tside_LB_LT_RB:
                    AddAdjacentEdges(roadView, Directions.LeftBottom);
                    AddAdjacentEdges(roadView, Directions.LeftTop);
                    AddAdjacentEdges(roadView, Directions.RightBottom);
                    break;
                case RoadTileType.Tside_LT_LB_RT:
                    AddAdjacentEdges(roadView, Directions.LeftTop);
                    AddAdjacentEdges(roadView, Directions.LeftBottom);
                    AddAdjacentEdges(roadView, Directions.RightTop);
                    break;
                case RoadTileType.Tside_RB_LB_RT:
                    AddAdjacentEdges(roadView, Directions.RightBottom);
                    AddAdjacentEdges(roadView, Directions.LeftBottom);
                    AddAdjacentEdges(roadView, Directions.RightTop);
                    break;
                case RoadTileType.Tside_RT_LT_RB:
                    AddAdjacentEdges(roadView, Directions.RightTop);
                    AddAdjacentEdges(roadView, Directions.LeftTop);
                    AddAdjacentEdges(roadView, Directions.RightBottom);
                    break;
                case RoadTileType.Turn_LB_RB:
                    AddAdjacentEdges(roadView, Directions.LeftBottom);
                    AddAdjacentEdges(roadView, Directions.RightBottom);
                    break;
                case RoadTileType.Turn_LT_RT:
                    AddAdjacentEdges(roadView, Directions.LeftTop);
                    AddAdjacentEdges(roadView, Directions.RightTop);
                    break;
                case RoadTileType.Turn_RB_RT:
                    AddAdjacentEdges(roadView, Directions.RightBottom);
                    AddAdjacentEdges(roadView, Directions.RightTop);
                    break;
                case RoadTileType.Turn_LB_LT:
                    AddAdjacentEdges(roadView, Directions.LeftBottom);
                    AddAdjacentEdges(roadView, Directions.LeftTop);
                    break;
            }
        }

        /// <summary>
        /// Adds one edge from this tile's corner on the given side into the facing corner of the
        /// neighbour. For example, a Straight_LB_RT tile's LeftBottom side sends its LeftTop corner
        /// into the neighbour's RightTop corner. With no neighbour on that side, nothing is added.
        /// </summary>
        private void AddAdjacentEdges(RoadMapObjectView roadView, Directions direction)
        {
            RoadMapObjectView adjacentRoadView;
            if (!roadView.Adjacent.TryGetValue(direction, out adjacentRoadView))
            {
                return;
            }
            Dictionary<Directions, RoadGraphNode> directionVertices = _verticesByPosition[roadView.MapObjectPosition];
            // Throws KeyNotFoundException if the neighbour's vertices are not indexed yet, which
            // is why Build creates all vertices before any edges.
            Dictionary<Directions, RoadGraphNode> adjacentDirectionVertices = 
                _verticesByPosition[adjacentRoadView.MapObjectPosition];
            switch (direction)
            {
                case Directions.LeftTop:
                    AddDirectionalEdge(
                        directionVertices[Directions.RightTop],
                        adjacentDirectionVertices[Directions.RightBottom]);
                    break;
                case Directions.LeftBottom:
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftTop],
                        adjacentDirectionVertices[Directions.RightTop]);
                    break;
                case Directions.RightTop:
                    AddDirectionalEdge(
                        directionVertices[Directions.RightBottom],
                        adjacentDirectionVertices[Directions.LeftBottom]);
                    break;
                case Directions.RightBottom:
                    AddDirectionalEdge(
                        directionVertices[Directions.LeftBottom],
                        adjacentDirectionVertices[Directions.LeftTop]);
                    break;
            }
        }

        /// <summary>
        /// Registers a newly allocated edge in both _edges and the start vertex's list, creating
        /// that list on first use.
        /// </summary>
        private void AddDirectionalEdge(RoadGraphNode start, RoadGraphNode end)
        {
            var edge = new RoadGraphEdge(start, end);
            _edges.Add(edge);
            List<RoadGraphEdge> edges;
            if (!_edgesByVertex.TryGetValue(start, out edges))
            {
                edges = new List<RoadGraphEdge>();
                _edgesByVertex[start] = edges;
            }
            edges.Add(edge);
        }

        /// <summary>
        /// The search works on tiles, not directed edges. Starting from the exit vertex's tile, it
        /// follows Adjacent links and adds all four vertices of every tile it reaches, whatever the
        /// edge directions.
        /// </summary>
        private void SearchReachableVertices(RoadGraphNode start)
        {
            _reachableVertices.Clear();
            _visitedRoadViews.Clear();
            // A null start leaves both collections empty after the clears above.
            if (start == null)
            {
                return;
            }
            RoadMapObjectView roadView = start.RoadView;
            AddReachableVertices(roadView, _visitedRoadViews);
        }

        /// <summary>
        /// Recursive depth-first walk whose recursion depth can grow with the number of connected
        /// tiles. A tile is marked visited before its neighbours are explored, so loops in the road
        /// network end.
        /// </summary>
        private void AddReachableVertices(RoadMapObjectView roadView, ICollection<RoadMapObjectView> visited)
        {
            // Null neighbours and tiles already visited are skipped.
            if (roadView == null || visited.Contains(roadView))
            {
                return;
            }
            // Indexer throws KeyNotFoundException if an adjacent tile has no vertices in the
            // graph.
            foreach (KeyValuePair<Directions, RoadGraphNode> kvp in _verticesByPosition[roadView.MapObjectPosition])
            {
                _reachableVertices.Add(kvp.Value);
            }
            visited.Add(roadView);
            foreach (KeyValuePair<Directions, RoadMapObjectView> kvp in roadView.Adjacent)
            {
                AddReachableVertices(kvp.Value, visited);
            }
        }
    }
}
