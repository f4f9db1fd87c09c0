/*
 * Drives one pooled pedestrian along a sidewalk graph. Init picks a random speed, start vertex and
 * destination, and gets a vertex list from the path finder. Each Update takes the next vertex in
 * that list, steps toward it, snaps to it when reached and, at the end of the path, picks a new
 * destination. Movement pauses near the start of a blocked crossing edge, and every position is
 * shifted by road depth for draw order.
 */
using AllaVex.GameLogic.TrafficSystem.Graph;
using AllaVex.GameLogic.TrafficSystem.Road;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.GameLogic.Utilities;
using System;
using System.Collections.Generic;
using Assets.LanraRa.UtilitesEngine;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem.Citizens
{
    public class CitizenView : MonoBehaviour, IPullableObject, ICloneable
    {
        [SerializeField] private CitizenModelView _modelView;

        [SerializeField] private Vector2 _speedRange = new Vector2(0.1f, 0.2f);

        private CacheMonobehavior _cacheMonobehavior;

        private SidewalkGraph _graph;
        private IPathFinder<SidewalkVertex, SidewalkEdge> _pathFinder;

        private IList<SidewalkVertex> _currentPath = new List<SidewalkVertex>();
        private Vector3 _currentPosition;

        private SidewalkVertex _currentVertex;
        private SidewalkVertex _destinationVertex;
        private SidewalkVertex _nextVertex;
        private SidewalkEdge _currentEdge;

        private float _speed = 0.15f;
        private Vector3 _lastDirection = Vector3.zero;
        private bool _isMoving;

        public CacheMonobehavior CacheMonobehavior =>
            _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this));

        public IObjectsPull pullSource { get; set; }

        public object Clone()
        {
            return Instantiate(this);
        }

        public void OnPop()
        {
            CacheMonobehavior.CachedGameObject.SetActive(true);
        }

        public void OnPush()
        {
            _isMoving = false;
            _modelView.StopWalking();
            
            CacheMonobehavior.CachedGameObject.SetActive(false);
        }

        public void FreeObject()
        {
            if (pullSource != null)
            {
                pullSource.PushInstance(this);
            }
            else
            {
                DestroyObject();
            }
        }

        public void DestroyObject()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Needs a non-empty ReachableVertices list and must run before Update does anything, since
        /// _isMoving stays false until SetRandomDestination sets it.
        /// </summary>
        public void Init(SidewalkGraph graph, IPathFinder<SidewalkVertex, SidewalkEdge> pathFinder)
        {
            _speed = UnityEngine.Random.Range(_speedRange.x, _speedRange.y);
            _graph = graph;
            _pathFinder = pathFinder;

            var vertex = graph.ReachableVertices[UnityEngine.Random.Range(0, graph.ReachableVertices.Count)];
            SetCurrentVertex(vertex);
            SetRandomDestination(graph);
        }

        private void SetRandomDestination(SidewalkGraph graph)
        {
            _destinationVertex = graph.ReachableVertices[UnityEngine.Random.Range(0, graph.ReachableVertices.Count)];
            BuildPathToDestination(graph);
            _isMoving = true;
        }

        /// <summary>
        /// When already at the destination, the vertex is appended to the current list without a
        /// search; GetNextPathVertex then returns null because current equals destination, so the
        /// next Update picks another destination.
        /// </summary>
        private void BuildPathToDestination(SidewalkGraph graph)
        {
            if (_currentVertex == _destinationVertex)
                _currentPath.Add(_currentVertex);
            else
                _currentPath = _pathFinder.FindPath(_currentVertex, _destinationVertex, graph);
        }

        /// <summary>
        /// Clears the next vertex first so that UpdateNextVertex looks up the step after the new
        /// current vertex, then snaps the position onto it.
        /// </summary>
        private void SetCurrentVertex(SidewalkVertex vertex)
        {
            SetNextVertex(null);
            _currentVertex = vertex;

            if (_currentVertex != null)
                SetPosition(_currentVertex.WorldPosition, _currentVertex.RoadView.Depth);
        }

        private void SetNextVertex(SidewalkVertex vertex)
        {
            _nextVertex = vertex;

            // A null next vertex leaves _currentEdge pointing at the previous edge.
            if (_nextVertex != null)
                _currentEdge = _graph.GetEdge(_currentVertex, _nextVertex);
        }

        private void SetPosition(Vector3 position, float depth)
        {
            _currentPosition = position;
            CacheMonobehavior.CachedTransform.position = position;
            SortObject(depth, 30);
        }

        /// <summary>
        /// Raises the object by depth + 2 and shifts x and z back by the height offset for that
        /// depth and a 30-degree camera, so the drawn position depends on road depth.
        /// </summary>
        private void SortObject(float depth, float cameraDegrees)
        {
            depth += 2;
            var pos = CacheMonobehavior.CachedTransform.position;
            var offset = MapObjectGeometry.GetHeightOffset(depth, cameraDegrees);
            pos.x -= offset;
            pos.z -= offset;
            pos.y += depth;
            CacheMonobehavior.CachedTransform.localPosition = pos;
        }

        /// <summary>
        /// Returns the entry after the current vertex, or null when there is no path, when the
        /// current vertex is the destination, or when it is last or absent in the path; with path
        /// [A, B, C] and current B it returns C.
        /// </summary>
        private SidewalkVertex GetNextPathVertex()
        {
            if (_currentPath is null)
                return null;

            if (_currentVertex is null)
                return _currentPath[0];

            if (_currentVertex == _destinationVertex)
                return null;

            var index = _currentPath.IndexOf(_currentVertex);

            if (index < 0 || index >= _currentPath.Count - 1)
                return null;

            return _currentPath[index + 1];
        }

        private void UpdateNextVertex()
        {
            if (_nextVertex is null)
            {
                var vertex = GetNextPathVertex();
                SetNextVertex(vertex);
            }
        }

        /// <summary>
        /// Snaps the heading to one axis: (0.8, 0, 0.6) rounds to x = 1, z = 1, and since that is
        /// diagonal only x is kept, giving (1, 0, 0); standing on the vertex gives the zero vector.
        /// </summary>
        private Vector3 GetDirection(SidewalkVertex vertex)
        {
            var direction = (vertex.WorldPosition - _currentPosition).normalized;
            var x = Mathf.RoundToInt(direction.x);
            var y = Mathf.RoundToInt(direction.z);

            if (x != 0 && y != 0)
                y = 0;

            return new Vector3(x, 0, y);
        }

        /// <summary>
        /// A change in the snapped direction since the last step also counts as arrival, and this
        /// includes the zero direction once MoveTowards lands exactly on the vertex.
        /// </summary>
        private bool IsNodeReached(SidewalkVertex vertex)
        {
            var nodePosition = vertex.WorldPosition;
            var distance = Vector3.Distance(nodePosition, _currentPosition);

            var direction = GetDirection(vertex);
            if (_lastDirection != Vector3.zero && direction != _lastDirection)
                return true;

            return distance <= float.Epsilon;
        }

        /// <summary>
        /// On a blocked crossing the citizen continues only if already past a tenth of the edge:
        /// with Length 2, being 0.3 from the current vertex continues, while being 0.1 away waits.
        /// </summary>
        private bool CanWalkToVertex(SidewalkVertex vertex)
        {
            if (_currentVertex is null || vertex is null || _currentEdge is null)
                return false;

            if (_currentEdge.IsBlocked)
            {
                var distance = Vector3.Distance(_currentPosition, _currentVertex.WorldPosition);
                return distance > _currentEdge.Length * 0.1f;
            }

            return true;
        }

        private void UpdateSprite(SidewalkVertex vertex)
        {
            if (vertex is null)
                return;

            var direction = GetDirection(vertex);
            _modelView.PlayWalking(direction, _speed);
            _lastDirection = direction;
        }

        private void MoveTo(SidewalkVertex vertex)
        {
            // Moves at most _speed times the frame delta without passing the target, and sorts
            // with the smaller road depth of the two ends.
            var world = Vector3.MoveTowards(_currentPosition, vertex.WorldPosition, _speed * TimeOptimizator.DeltaTime);

            var depth = _currentVertex.RoadView.Depth < vertex.RoadView.Depth
                ? _currentVertex.RoadView.Depth
                : vertex.RoadView.Depth;
            
            SetPosition(world, depth);
        }

        private void Update()
        {
            if (!_isMoving)
                return;

            UpdateNextVertex();

            if (_nextVertex is null)
            {
                SetPosition(_currentVertex.WorldPosition, _currentVertex.RoadView.Depth);
                SetRandomDestination(_graph);
                return;
            }

            if (IsNodeReached(_nextVertex))
            {
                // Resets the last direction so the first check on the next edge does not treat the
                // new heading as a direction change.
                SetCurrentVertex(_nextVertex);
                _lastDirection = Vector3.zero;
                return;
            }
            
            if (CanWalkToVertex(_nextVertex))
            {
                UpdateSprite(_nextVertex);
                MoveTo(_nextVertex);
                return;
            }

            // While waiting at a blocked crossing, UpdateSprite records the heading toward the
            // next vertex so that StopWalking shows the idle mesh facing it.
            if (_modelView.IsWalking)
            {
                UpdateSprite(_nextVertex);
                _modelView.StopWalking();
            }
        }
    }
}
