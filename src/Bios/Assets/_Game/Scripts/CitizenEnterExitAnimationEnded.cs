/*
 * Moves one object over a road graph. After an enter clip it starts at the city entrance, makes a
 * random number of trips to random reachable vertices, then drives to the city exit and plays an
 * exit clip. Update advances one path node at a time and claims each node through its OccupiedBy
 * field. It waits when the next node is held by another object or is blocked, and it shows the one
 * view object for the axis it faces. Instances can be pooled: OnPush resets state, OnPop
 * reactivates, and signals report the end of each clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.LanraRa.UtilitesEngine;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.TrafficSystem.Graph;
using AllaVex.GameLogic.Utilities;
using UnityEngine;
using Object = UnityEngine.Object;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.TrafficSystem
{
    public class Locomotor : MonoBehaviour, IPullableObject, ICloneable
    {
		[Serializable]
	    public struct SectorAnimationsData
	    {
			public int SectorId;
			public AnimationClip ExitClip;
			public AnimationClip EnterClip;
		}

	    public GameObject FrontView;
	    public GameObject BackView;
		public GameObject RightView;
		public GameObject LeftView;
		public List<SectorAnimationsData> SectorAnimations = new List<SectorAnimationsData>();

		/// <summary>
		/// Unity's integer Random.Range excludes the upper bound, so a value of 5 draws the trip
		/// count from 1 to 4.
		/// </summary>
		[Range(1, 100)] public int MaxPathesBeforeExit = 5;

        public int PathesBeforeExit = 1;

        public float Speed = 1;

	    public SignalOnExitAnimationEnd SignalOnExitAnimationEnd = new SignalOnExitAnimationEnd();
	    public SingalOnEnterAnimationEnd SignalOnEnterAnimationEnd = new SingalOnEnterAnimationEnd();

	    private CacheMonobehavior _cacheMonobehavior;

		public CacheMonobehavior CacheMonobehavior
	    {
		    get { return _cacheMonobehavior ?? (_cacheMonobehavior = new CacheMonobehavior(this)); }
	    }

	    private IList<RoadGraphNode> _currentPath = new List<RoadGraphNode>();

	    /// <summary>
	    /// Keys are the axis directions GetDirection can return; SetSide shows only the view whose
	    /// key equals the given direction and hides the rest.
	    /// </summary>
	    private readonly Dictionary<Vector3, GameObject> _viewsDirections = new Dictionary<Vector3, GameObject>();
	    private readonly Dictionary<Id<IBusinessSector>, SectorAnimationsData> _sectorAnimationsDictionary =
		    new Dictionary<Id<IBusinessSector>, SectorAnimationsData>();

		/// <summary>
		/// Counts trips started. It is 1 once the first destination is chosen, and an arrival with
		/// the count at PathesBeforeExit sends the object to the exit. Example: PathesBeforeExit 3
		/// gives three random trips, then the exit.
		/// </summary>
		private int _currentPathesBeforeExit;
        private bool _isGoingToExit;

		private bool _isMoving;
        private Vector3 _currentPosition;
        private RoadGraphNode _currentNode;
        private RoadGraphNode _destinationNode;
        private RoadGraphNode _nextNode;
        private RoadGraphEdge _currentEdge;
	    private bool _isAnimationPlaying;
	    private Vector3 _lastDirection = Vector3.zero;

		public IPathFinder<RoadGraphNode, RoadGraphEdge> PathFinder;

        public RoadsGraph RoadsGraph { get; set; }
		public Id<IBusinessSector> BusinessSectorId { get; set; }

        public RoadGraphNode DestinationNode
        {
            get { return _destinationNode; }
        }

        public RoadGraphNode CurrentNode
        {
            get { return _currentNode; }
        }

        public bool IsMoving
        {
            get { return _isMoving; }
        }

        public IList<RoadGraphNode> CurrentPath
        {
            get { return _currentPath; }
        }

        protected void Awake()
        {
			_viewsDirections.Add(new Vector3(1, 0, 0), FrontView);
			_viewsDirections.Add(new Vector3(-1, 0, 0), BackView);
			_viewsDirections.Add(new Vector3(0, 0, -1), RightView);
			_viewsDirections.Add(new Vector3(0, 0, 1), LeftView);

			for (var i = 0; i < SectorAnimations.Count; i++)
			{
				var data = SectorAnimations[i];
				// Dictionary.Add throws on a repeated SectorId, and a sector missing here makes
				// the enter and exit clip lookups throw KeyNotFoundException.
				_sectorAnimationsDictionary.Add(new Id<IBusinessSector>(data.SectorId), data);
			}
		}

		/// <summary>
		/// Places the object directly on a random reachable vertex with no enter clip, using the
		/// same trip reset as OnStartAnimationEnded.
		/// </summary>
		public void SetLocomotorOnRoadRandom(RoadsGraph graph)
        {
            _currentPathesBeforeExit = 0;
            PathesBeforeExit = UnityEngine.Random.Range(1, MaxPathesBeforeExit);
            _isGoingToExit = false;

			var vertex = graph.ReachableVertices[UnityEngine.Random.Range(0, graph.ReachableVertices.Count)];
			SetCurrentNode(vertex);
            SetRandomDestination(graph);
            _currentPathesBeforeExit++;
        }

        public void SetLocomotorOnRoadStart(Id<IBusinessSector> sectorId)
        {
            PlayStartAnimation(sectorId);
        }

        private void PlayStartAnimation(Id<IBusinessSector> sectorId)
        {
            // The flag holds Update still until OnEnterAnimationEnd clears it and places the
            // object at the city entrance.
            _isAnimationPlaying = true;
			var animation = _sectorAnimationsDictionary[sectorId].EnterClip;

			CacheMonobehavior.GetCacheComponent<Animation>().Play(animation.name);
        }

        private void OnStartAnimationEnded()
        {
            _currentPathesBeforeExit = 0;
            PathesBeforeExit = UnityEngine.Random.Range(1, MaxPathesBeforeExit);
            _isGoingToExit = false;

            SetCurrentNode(RoadsGraph.CityEnterVertex);
            SetRandomDestination(RoadsGraph);
            _currentPathesBeforeExit++;

        }

        void SetDestinationNode(RoadGraphNode node, RoadsGraph graph)
        {
            if (!graph.ReachableVertices.Contains(node))
            {
                throw new ArgumentException("Node is unreacheble");
            }

            _destinationNode = node;
            BuildPathToDestination(graph);
            _isMoving = true;
        }

        private void SetRandomDestination(RoadsGraph graph)
        {
            if (graph.ReachableVertices.Count == 0)
            {
                throw new ArgumentException("graph doesn't contains reachable nodes");
            }

			_destinationNode = graph.ReachableVertices[UnityEngine.Random.Range(0, graph.ReachableVertices.Count)];
            BuildPathToDestination(graph);
            _isMoving = true;
        }

        private void BuildPathToDestination(RoadsGraph graph)
        {
            var start = _currentNode;
            if(start == _destinationNode)
            {
                _currentPath.Add(start);
                return;
            }

            var path = PathFinder.FindPath(start, _destinationNode, graph);
            if (path.Count == 0)
            {
                throw new Exception("Car path not found. Unreacheble node : " + _destinationNode);
            }

            _currentPath = path;
        }

        protected virtual void Update()
        {
            // Each frame the object fetches the next path node. With none left it starts another
            // trip or heads for the exit; otherwise it steps onto the node when reached, moves
            // toward it when allowed, or only faces it while waiting.
            if (_isMoving && !_isAnimationPlaying)
            {
                UpdateNextNode();

                if (_nextNode == null)
                {
					SetPosition(_currentNode.WorldPosition, _currentNode.RoadView.Depth);
                    if (_isGoingToExit && !_isAnimationPlaying)
                    {
                        // Releases the last node's occupancy before the exit clip, and the clip
                        // flag keeps Update idle until OnExitAnimationEnd.
                        SetCurrentNode(null);

                        _isAnimationPlaying = true;
	                    var animation = _sectorAnimationsDictionary[BusinessSectorId].ExitClip;
						CacheMonobehavior.GetCacheComponent<Animation>().Play(animation.name);
						SetSide(new Vector3(-1, 0, 0));                    
                    }
                    else
                    {
                        if (_currentPathesBeforeExit < PathesBeforeExit)
                        {
                            SetRandomDestination(RoadsGraph);
                            _currentPathesBeforeExit++;
                        }
                        else
                        {
							SetDestinationNode(RoadsGraph.CityExitVertex, RoadsGraph);
                            _isGoingToExit = true;
                            _isAnimationPlaying = false;
                        }                 
                    }
                }
                else if(IsNodeReached(_nextNode))
                {
					// Making the node current clears the next node. Resetting _lastDirection keeps
					// the turn test in IsNodeReached from comparing the new segment with the old
					// one.
					SetCurrentNode(_nextNode);
					_lastDirection = Vector3.zero;
				}
                else if(CanDriveToNode(_nextNode))
                {
                    UpdateSprite(_nextNode);
                    MoveTo(_nextNode);
                }
                else
                {
                    // The next node is blocked or held by another object, so the object turns
                    // toward it but does not move.
                    UpdateSprite(_nextNode);
                }
            }
        }

		/// <summary>
		/// A new next node is fetched only after SetCurrentNode has cleared the old one, so the
		/// target stays fixed while the object drives a segment.
		/// </summary>
		private void UpdateNextNode()
		{
			if (_nextNode == null)
			{
				RoadGraphNode node = GetNextPathNode();
				SetNextNode(node);
			}
		}

		/// <summary>
		/// Occupancy is released only where this object holds it and is taken only where the node
		/// is free, so nodes held by others are left untouched.
		/// </summary>
		private void SetCurrentNode(RoadGraphNode node)
		{
			SetNextNode(null);
			if (_currentNode != null && _currentNode.IsOccupiedBy(this))
			{
				_currentNode.OccupiedBy = null;
			}
			_currentNode = node;
			if (_currentNode != null)
			{
				SetPosition(_currentNode.WorldPosition, _currentNode.RoadView.Depth);
				if (!_currentNode.IsOccupied)
					_currentNode.OccupiedBy = this;
			}
		}

		private void SetNextNode(RoadGraphNode node)
		{
			if (_nextNode != null && _nextNode.IsOccupiedBy(this))
			{
				_nextNode.OccupiedBy = null;
			}
			_nextNode = node;

			if (_nextNode != null)
			{
				// CanDriveToNode reads this edge's Length and IsCrossroad.
				_currentEdge = RoadsGraph.GetEdge(_currentNode, _nextNode);
			}
		}

		private void UpdateSprite(RoadGraphNode node)
		{
			if (node == null)
				return;

			Vector3 direction = GetDirection(node);
			SetSide(direction);

			_lastDirection = direction;
		}

		private void MoveTo(RoadGraphNode node)
		{
			// MoveTowards stops exactly on the target, so the distance in IsNodeReached reaches
			// zero. Example: Speed 1 × DeltaTime 0.02 advances 0.02 units per frame.
			var newPosition = Vector3.MoveTowards(_currentPosition, node.WorldPosition, Speed * TimeOptimizator.DeltaTime);

		    float depth = _currentNode.RoadView.Depth < node.RoadView.Depth ? _currentNode.RoadView.Depth : node.RoadView.Depth;
			SetPosition(newPosition, depth);

			// While moving, the object holds its target node instead of the node it left, so
			// another object's CanDriveToNode sees the left node as free.
			if (_currentNode.IsOccupiedBy(this))
			{
				_currentNode.OccupiedBy = null;
			}
			if(!node.IsOccupied)
				node.OccupiedBy = this;
		}

		private void SetPosition(Vector3 position, float depth)
		{
	        _currentPosition = position;

			CacheMonobehavior.CachedTransform.position = position;

			SortObject(depth, 30);
		}

		private void SortObject(float depth, float cameraDegrees)
		{
			depth += 2;
			var position = CacheMonobehavior.CachedTransform.position;
			float offset = MapObjectGeometry.GetHeightOffset(depth, cameraDegrees);

			position.x -= offset;
			position.z -= offset;
			position.y += depth;
			CacheMonobehavior.CachedTransform.localPosition = position;
		}

		private void SetSide(Vector3 direction)
		{
			foreach (var pair in _viewsDirections)
			{
				pair.Value.SetActive(pair.Key == direction);
			}
		}

	    /// <summary>
	    /// Получает следующий элемент путеводитель
	    /// </summary>
	    /// <returns>Возвращает null если элемент закончился</returns>
	    private RoadGraphNode GetNextPathNode()
        {
            if (_currentNode == null)
            {
                return _currentPath[0];
            }

	        if (_currentNode == _destinationNode)
            {
                return null;
            }

            // Returns null when the current node is not on the path or is its last element.
            int currentNodeIndex = _currentPath.IndexOf(_currentNode);
            if (currentNodeIndex < 0 || currentNodeIndex >= _currentPath.Count - 1)
            {
                return null;
            }

            return _currentPath[currentNodeIndex + 1];
        }


        private float DistanceTo(RoadGraphNode node)
        {
            return Vector3.Distance(_currentPosition, node.WorldPosition);
        }

        private bool CanDriveToNode(RoadGraphNode node)
        {
            if (_currentNode == null || node == null)
            {
                return false;
            }

            if (node.IsOccupied && !node.IsOccupiedBy(this))
            {
                return false;
            }

            if (node.IsBlocked)
            {
                // On a blocked node the object still proceeds over a crossroad edge, or once its
                // remaining straight-line distance is below the edge Length. Example: Length 2
                // with 1.5 left means drive; with 2 left it waits.
                if (_currentEdge != null)
                {
                    float dist = DistanceTo(node);
                    return _currentEdge.IsCrossroad || dist < _currentEdge.Length;
                }
                return false;
            }

            return true;
        }

        private bool IsNodeReached(RoadGraphNode node)
        {
            Vector3 nextNodePosition = node.WorldPosition;
            float distToNextNode = Vector3.Distance(nextNodePosition, _currentPosition);
            Vector3 direction = GetDirection(node);
            // A rounded direction that differs from last frame's is treated as reaching the node;
            // otherwise only an exact arrival counts.
            if (_lastDirection != Vector3.zero  && direction != _lastDirection)
            {
                return true;
            }
            return distToNextNode <= float.Epsilon;
        }

        private Vector3 GetDirection(RoadGraphNode node)
        {
            Vector3 dirVec = (node.WorldPosition - _currentPosition).normalized;
            // Example: a (0.71, 0, 0.71) diagonal rounds to (1, 0, 1) and becomes (1, 0, 0), so x
            // wins. A zero vector gives (0, 0, 0), which matches no view.
            int x = Mathf.RoundToInt(dirVec.x);
            int z = Mathf.RoundToInt(dirVec.z);

            if (x != 0 && z != 0)
                z = 0;

			return new Vector3(x, 0, z);
        }

	    public void OnExitAnimationEnd()
	    {
		    _isAnimationPlaying = false;
			SignalOnExitAnimationEnd.Dispatch(this);
	    }

	    public void OnEnterAnimationEnd()
	    {
		    _isAnimationPlaying = false;
            // The object is placed on the road with a path before the signal fires, so listeners
            // already see it moving.
            OnStartAnimationEnded();

			SignalOnEnterAnimationEnd.Dispatch(this);
	    }

		#region PullableObject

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
		    // Releases held nodes, clears flags and stops the clip so a reused instance starts
		    // fresh. Removing the listeners means the next user's subscriptions start empty.
		    SetCurrentNode(null);
		    SetNextNode(null);

		    _isMoving = false;
		    _isGoingToExit = false;
		    _isAnimationPlaying = false;

			CacheMonobehavior.GetCacheComponent<Animation>().Stop();

			CacheMonobehavior.CachedGameObject.SetActive(false);
	   
			SignalOnExitAnimationEnd.RemoveAllListeners();
			SignalOnEnterAnimationEnd.RemoveAllListeners();
		}

		public void FreeObject()
	    {
		    // Without a pool source the object is destroyed rather than reused.
		    if (pullSource != null)
			    pullSource.PushInstance(this);
		    else
			    DestroyObject();
		}

	    public void DestroyObject()
	    {
		    SignalOnExitAnimationEnd.RemoveAllListeners();
		    SignalOnEnterAnimationEnd.RemoveAllListeners();
			
			Destroy(gameObject);
		}

		#endregion
	}

	public class SignalOnExitAnimationEnd : Signal<Locomotor>{ }
	public class SingalOnEnterAnimationEnd : Signal<Locomotor>{ }
}
