/*
 * Builds and maintains a directed walking graph over a city's road tiles. Every road tile gets
 * four corner vertices, inner edges join corners as the tile type dictates, and outer edges lead
 * one way into each adjacent tile. Build rebuilds everything in two passes over the grid, while
 * AddRoadView and RemoveRoadView patch one tile and then rebuild the edges and vertex offsets of
 * its neighbors. Vertices are indexed by map position and direction, and edges by start vertex;
 * these indexes are kept in step with the flat vertex and edge sets. A flood over tile adjacency
 * from the city exit vertex's tile fills the reachable list, which only Build and Refresh
 * recompute.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.TrafficSystem.Graph;
using AllaVex.GameLogic.TrafficSystem.Road;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem.Citizens
{
	public class SidewalkGraph : IGraph<SidewalkVertex, SidewalkEdge>
	{
		#region Public API

		public IEnumerable<SidewalkVertex> Vertices => _vertices;

		public IEnumerable<SidewalkEdge> Edges => _edges;

		/// <summary> Gets edges from specified vertex. May be null. </summary>
		public IList<SidewalkEdge> GetEdges( SidewalkVertex start )
		{
			// Returns the stored list itself, so it reflects edges added later from this vertex.
			// Null means no edge ever started here, or RemoveEdges dropped the entry for this
			// vertex's tile.
			return !_edgesByVertex.TryGetValue( start, out var result ) ? null : result;
		}

		/// <summary> Gets edge that starts at and ends at specified vertexes. May be null. </summary>
		public SidewalkEdge GetEdge( SidewalkVertex start, SidewalkVertex end )
		{
			// Scans the outgoing edges of start linearly and returns the first whose End matches.
			// Lists stay short: an intersection's LeftTop corner has two inner edges (to LB and
			// RT) and at most two outer ones (LeftTop and LeftBottom directions), so four in all.
			if ( _edgesByVertex.TryGetValue( start, out var list ) )
			{
				foreach ( var edge in list )
				{
					if ( edge.End == end )
						return edge;
				}
			}

			return null;
		}

		#endregion

		#region Private members

		/// <summary>
		/// Filled by SearchReachableVertices with every corner vertex of each tile connected by
		/// adjacency to the exit tile. It is empty when no exit vertex was set.
		/// </summary>
		public List<SidewalkVertex> ReachableVertices => _reachableVertices;

		public SidewalkVertex CityExitVertex => _cityExitVertex;
		public SidewalkVertex CityEnterVertex => _cityEnterVertex;

		/// <summary>
		/// Set only by AddVertices for a tile whose model Level is 200 and that lies on a map
		/// border; stays null otherwise.
		/// </summary>
		private SidewalkVertex _cityExitVertex;
		private SidewalkVertex _cityEnterVertex;

		private readonly HashSet<SidewalkVertex> _vertices = new HashSet<SidewalkVertex>();
		private readonly HashSet<SidewalkEdge> _edges = new HashSet<SidewalkEdge>();

		/// <summary>
		/// Per map position, the four corner vertices of that tile keyed by Directions. Whether a
		/// key is present is how AddRoadView and RemoveRoadView tell if a tile is already in the
		/// graph.
		/// </summary>
		private readonly Dictionary<Vector2, Dictionary<Directions, SidewalkVertex>> _verticesByPosition =
			new Dictionary<Vector2, Dictionary<Directions, SidewalkVertex>>();

		/// <summary>
		/// Outgoing edges per start vertex. An entry is created lazily by AddDirectionalEdge on the
		/// vertex's first edge.
		/// </summary>
		private readonly Dictionary<SidewalkVertex, List<SidewalkEdge>> _edgesByVertex =
			new Dictionary<SidewalkVertex, List<SidewalkEdge>>();

		private readonly List<SidewalkVertex> _reachableVertices = new List<SidewalkVertex>();

		/// <summary>
		/// Reused across searches and cleared at the start of each, so a tile's corners are added
		/// to the reachable list once per search.
		/// </summary>
		private readonly HashSet<RoadMapObjectView> _visitedRoadViews = new HashSet<RoadMapObjectView>();

		/// <summary>
		/// Kept from Build because the incremental add, remove and update calls look up corner
		/// offsets through it, so Build must run before them.
		/// </summary>
		private TrafficConfig _trafficConfig;

		/// <summary> Creates a new graph. </summary>
		public void Build( RoadViewGrid grid, TrafficConfig trafficConfig )
		{
			_trafficConfig = trafficConfig;

			// Clear all data.
			Clear();

			// First pass: add vertices, one per each corner of each road tile.
			foreach ( var roadView in grid.Roads )
				AddVertices( roadView );

			// Second pass: add edges, connecting vertices.
			foreach ( var roadView in grid.Roads )
			{
				// Every tile's vertices already exist by this point, which AddAdjacentEdges needs
				// because it reads the neighbor's vertex map with the indexer. Doing both passes
				// in one loop would reach neighbors that were not yet added.
				AddInnerEdges( roadView );
				AddOuterEdges( roadView );
			}

			// The search follows tile adjacency rather than edges. With no border tile at Level
			// 200, the exit vertex is null and the reachable list stays empty.
			SearchReachableVertices( _cityExitVertex );
		}

		/// <summary> Clears graph. </summary>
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
		/// Only recomputes the reachable list. AddRoadView and RemoveRoadView leave that list as it
		/// was, so call this after tile changes.
		/// </summary>
		public void Refresh()
		{
			SearchReachableVertices( _cityExitVertex );
		}

		/// <summary> Adds road view to graph. </summary>
		public void AddRoadView( RoadMapObjectView roadView )
		{
			// AddVertices uses Dictionary.Add, which throws on a duplicate position, so a tile
			// already in the graph is skipped here.
			if ( _verticesByPosition.ContainsKey( roadView.MapObjectPosition ) )
				return;

			AddVertices( roadView );
			AddInnerEdges( roadView );
			AddOuterEdges( roadView );

			// Neighbors get their outgoing edges rebuilt from their current tile type and their
			// corner offsets re-read from the config.
			UpdateAdjacentRoadViews( roadView );
		}

		/// <summary> Removes road view from graph. </summary>
		public void RemoveRoadView( RoadMapObjectView roadView )
		{
			if ( !_verticesByPosition.ContainsKey( roadView.MapObjectPosition ) )
				return;

			// Edges go first because RemoveEdges finds them through this tile's vertex map, which
			// RemoveVertices deletes.
			RemoveEdges( roadView );
			RemoveVertices( roadView );

			UpdateAdjacentRoadViews( roadView );
		}

		/// <summary>
		/// Drops the outgoing list of each of the tile's four corners from both the per-vertex
		/// index and the flat edge set. Edges starting in neighboring tiles live in their own lists
		/// and are dropped when UpdateAdjacentRoadViews calls this for each neighbor.
		/// </summary>
		private void RemoveEdges( RoadMapObjectView roadView )
		{
			// Remove all edges.
			var vertices = GetVerticesByMapPosition( roadView.MapObjectPosition );
			foreach ( var pair in vertices )
			{
				if ( _edgesByVertex.TryGetValue( pair.Value, out var edges ) )
				{
					foreach ( var edge in edges )
						_edges.Remove( edge );

					_edgesByVertex.Remove( pair.Value );
				}
			}
		}

		/// <summary>
		/// Removes the four corners from the flat set first, then the position entry that was used
		/// to find them.
		/// </summary>
		private void RemoveVertices( RoadMapObjectView roadView )
		{
			var vertices = GetVerticesByMapPosition( roadView.MapObjectPosition );
			if ( vertices != null )
			{
				foreach ( var pair in vertices )
					_vertices.Remove( pair.Value );

				_verticesByPosition.Remove( roadView.MapObjectPosition );
			}
		}
		
		/// <summary> Update vertices and edges of road views adjacent to <paramref name="roadView"/>. </summary>
		private void UpdateAdjacentRoadViews( RoadMapObjectView roadView )
		{
			// Each neighbor's outgoing edges are discarded and rebuilt from scratch. Its edges
			// toward the changed tile come back only if its tile type and adjacency still call for
			// them.
			foreach ( var pair in roadView.Adjacent )
			{
				RemoveEdges( pair.Value );

				UpdateVertices( pair.Value );
				AddInnerEdges( pair.Value );
				AddOuterEdges( pair.Value );
			}
		}

		private void UpdateVertices( RoadMapObjectView roadView )
		{
			// The same vertex objects are moved rather than replaced, so edges and callers holding
			// them keep their references.
			var offsets = _trafficConfig.GetSidewalkTileConfig( roadView.RoadTileType );
			
			var vertices = GetVerticesByMapPosition( roadView.MapObjectPosition );
			foreach ( var pair in vertices )
			{
				Vector3 offset = offsets.GetOffset( pair.Key );
				
				pair.Value.SetOffset( offset );
			}
		}

		/// <summary>
		/// Gets <see cref="SidewalkVertex"/>es that have same map position as specified <paramref name="mapPosition"/>.
		/// May return null if there is no <see cref="SidewalkVertex"/>es at this position.
		/// </summary>
		public IDictionary<Directions, SidewalkVertex> GetVerticesByMapPosition( Vector2 mapPosition )
		{
			return !_verticesByPosition.TryGetValue( mapPosition, out var vertices ) ? null : vertices;
		}

		/// <summary> Adds corner vertices to graph. </summary>
		private void AddVertices( RoadMapObjectView roadView )
		{
			// Each corner becomes its own vertex, so two touching tiles have separate vertices at
			// their shared side, joined only by outer edges.
			var offsets = _trafficConfig.GetSidewalkTileConfig( roadView.RoadTileType );

			var leftBottom = new SidewalkVertex( roadView, offsets.LeftBottom, Directions.LeftBottom );
			_vertices.Add( leftBottom );

			var rightBottom = new SidewalkVertex( roadView, offsets.RightBottom, Directions.RightBottom );
			_vertices.Add( rightBottom );

			var leftTop = new SidewalkVertex( roadView, offsets.LeftTop, Directions.LeftTop );
			_vertices.Add( leftTop );

			var rightTop = new SidewalkVertex( roadView, offsets.RightTop, Directions.RightTop );
			_vertices.Add( rightTop );

			var map = new Dictionary<Directions, SidewalkVertex>( new DirectionsComparer() )
			{
				{Directions.LeftBottom, leftBottom},
				{Directions.RightBottom, rightBottom},
				{Directions.LeftTop, leftTop},
				{Directions.RightTop, rightTop}
			};

			// Build clears first and AddRoadView checks first, so this Add does not meet a
			// duplicate position through either path.
			_verticesByPosition.Add( roadView.MapObjectPosition, map );

			// If this is specified as enter to of exit from city, set corresponding property.
			if ( roadView.MapObjectModel.Level != 200 )
				return;

			// Only tiles with model Level 200 reach here. The float position is rounded so the
			// border tests can compare exact integers.
			var posX = Mathf.RoundToInt( roadView.MapObjectPosition.x );
			var posY = Mathf.RoundToInt( roadView.MapObjectPosition.y );

			// Borders are tested in the order x = 0, y = 0, x = Width - 1, y = Height - 1, so a
			// corner tile such as (0, 0) takes the first branch. A matching tile off every border
			// leaves both fields unchanged, and a later matching tile overwrites an earlier one.
			if ( posX == 0 )
			{
				_cityExitVertex = leftTop;
				_cityEnterVertex = leftBottom;
			}
			else if ( posY == 0 )
			{
				_cityExitVertex = leftBottom;
				_cityEnterVertex = rightBottom;
			}
			else if ( posX == roadView.CityMap.MapSize.Width - 1 )
			{
				_cityExitVertex = rightBottom;
				_cityEnterVertex = rightTop;
			}
			else if ( posY == roadView.CityMap.MapSize.Height - 1 )
			{
				_cityExitVertex = rightTop;
				_cityEnterVertex = leftTop;
			}
		}


		/// <summary> Connects inner vertexes in specified <paramref name="roadView"/>. </summary>
		private void AddInnerEdges( RoadMapObjectView roadView )
		{
			// The indexer throws KeyNotFoundException if this tile's vertices were not added
			// first.
			var vertices = _verticesByPosition[roadView.MapObjectPosition];

			// Each case joins corner pairs with two-way edges. The first case closes all four
			// sides into the ring LT-LB-RB-RT-LT, straights join two opposite pairs, deadlocks
			// join three sides and turns join two. Any other tile type gets no inner edges.
			switch ( roadView.RoadTileType )
			{
				case RoadTileType.Intersection:
				case RoadTileType.Tside_LB_LT_RB:
				case RoadTileType.Tside_LT_LB_RT:
				case RoadTileType.Tside_RT_LT_RB:
				case RoadTileType.Tside_RB_LB_RT:
				case RoadTileType.CityEnter:
				{
					AddBidirectionalEdge( vertices[Directions.LeftTop], vertices[Directions.LeftBottom] );
					AddBidirectionalEdge( vertices[Directions.LeftBottom], vertices[Directions.RightBottom] );
					AddBidirectionalEdge( vertices[Directions.RightBottom], vertices[Directions.RightTop] );
					AddBidirectionalEdge( vertices[Directions.RightTop], vertices[Directions.LeftTop] );
					break;
				}

				case RoadTileType.Straight_LB_RT:
				{
					AddBidirectionalEdge( vertices[Directions.LeftTop], vertices[Directions.RightTop] );
					AddBidirectionalEdge( vertices[Directions.LeftBottom], vertices[Directions.RightBottom] );
					break;
				}

				case RoadTileType.Straight_LT_RB:
				{
					AddBidirectionalEdge( vertices[Directions.LeftTop], vertices[Directions.LeftBottom] );
					AddBidirectionalEdge( vertices[Directions.RightTop], vertices[Directions.RightBottom] );
					break;
				}

				case RoadTileType.Deadlock_LB:
				{
					AddBidirectionalEdge( vertices[Directions.LeftBottom], vertices[Directions.RightBottom] );
					AddBidirectionalEdge( vertices[Directions.RightBottom], vertices[Directions.RightTop] );
					AddBidirectionalEdge( vertices[Directions.RightTop], vertices[Directions.LeftTop] );
					break;
				}

				case RoadTileType.Deadlock_RT:
				{
					AddBidirectionalEdge( vertices[Directions.RightTop], vertices[Directions.LeftTop] );
					AddBidirectionalEdge( vertices[Directions.LeftTop], vertices[Directions.LeftBottom] );
					AddBidirectionalEdge( vertices[Directions.LeftBottom], vertices[Directions.RightBottom] );
					break;
				}

				case RoadTileType.Deadlock_LT:
				{
					AddBidirectionalEdge( vertices[Directions.LeftTop], vertices[Directions.LeftBottom] );
					AddBidirectionalEdge( vertices[Directions.LeftBottom], vertices[Directions.RightBottom] );
					AddBidirectionalEdge( vertices[Directions.RightBottom], vertices[Directions.RightTop] );
					break;
				}

				case RoadTileType.Deadlock_RB:
				{
					AddBidirectionalEdge( vertices[Directions.RightBottom], vertices[Directions.RightTop] );
					AddBidirectionalEdge( vertices[Directions.RightTop], vertices[Directions.LeftTop] );
					AddBidirectionalEdge( vertices[Directions.LeftTop], vertices[Directions.LeftBottom] );
					break;
				}

				case RoadTileType.Turn_LB_LT:
				{
					AddBidirectionalEdge( vertices[Directions.LeftBottom], vertices[Directions.RightBottom] );
					AddBidirectionalEdge( vertices[Directions.RightBottom], vertices[Directions.RightTop] );
					break;
				}

				case RoadTileType.Turn_LB_RB:
				{
					AddBidirectionalEdge( vertices[Directions.RightBottom], vertices[Directions.RightTop] );
					AddBidirectionalEdge( vertices[Directions.RightTop], vertices[Directions.LeftTop] );
					break;
				}

				case RoadTileType.Turn_LT_RT:
				{
					AddBidirectionalEdge( vertices[Directions.LeftTop], vertices[Directions.LeftBottom] );
					AddBidirectionalEdge( vertices[Directions.LeftBottom], vertices[Directions.RightBottom] );
					break;
				}

				case RoadTileType.Turn_RB_RT:
				{
					AddBidirectionalEdge( vertices[Directions.RightTop], vertices[Directions.LeftTop] );
					AddBidirectionalEdge( vertices[Directions.LeftTop], vertices[Directions.LeftBottom] );
					break;
				}
			}
		}

		/// <summary> Connects outer vertexes in specified <paramref name="roadView"/> with vertexes in adjacent road views. </summary>
		private void AddOuterEdges( RoadMapObjectView roadView )
		{
			// Chooses which neighbor directions this tile type links toward. An edge is added only
			// if Adjacent also holds a tile in that direction.
			switch ( roadView.RoadTileType )
			{
				case RoadTileType.Deadlock_LB:
				{
					AddAdjacentEdges( roadView, Directions.LeftBottom );
					break;
				}

				case RoadTileType.Deadlock_RT:
				{
					AddAdjacentEdges( roadView, Directions.RightTop );
					break;
				}

				case RoadTileType.Deadlock_LT:
				{
					AddAdjacentEdges( roadView, Directions.LeftTop );
					break;
				}

				case RoadTileType.Deadlock_RB:
				{
					AddAdjacentEdges( roadView, Directions.RightBottom );
					break;
				}

				case RoadTileType.Straight_LB_RT:
				{
					AddAdjacentEdges( roadView, Directions.LeftBottom );
					AddAdjacentEdges( roadView, Directions.RightTop );
					break;
				}

				case RoadTileType.Straight_LT_RB:
				{
					AddAdjacentEdges( roadView, Directions.LeftTop );
					AddAdjacentEdges( roadView, Directions.RightBottom );
					break;
				}

				case RoadTileType.Intersection:
				{
					AddAdjacentEdges( roadView, Directions.LeftTop );
					AddAdjacentEdges( roadView, Directions.LeftBottom );
					AddAdjacentEdges( roadView, Directions.RightTop );
					AddAdjacentEdges( roadView, Directions.RightBottom );
					break;
				}

				case RoadTileType.CityEnter:
				{
					AddAdjacentEdges( roadView, Directions.LeftTop );
					AddAdjacentEdges( roadView, Directions.LeftBottom );
					AddAdjacentEdges( roadView, Directions.RightTop );
					AddAdjacentEdges( roadView, Directions.RightBottom );
					break;
				}

				case RoadTileType.Tside_LB_LT_RB:
				{
					AddAdjacentEdges( roadView, Directions.LeftBottom );
					AddAdjacentEdges( roadView, Directions.LeftTop );
					AddAdjacentEdges( roadView, Directions.RightBottom );
					break;
				}

				case RoadTileType.Tside_LT_LB_RT:
				{
					AddAdjacentEdges( roadView, Directions.LeftTop );
					AddAdjacentEdges( roadView, Directions.LeftBottom );
					AddAdjacentEdges( roadView, Directions.RightTop );
					break;
				}

				case RoadTileType.Tside_RB_LB_RT:
				{
					AddAdjacentEdges( roadView, Directions.RightBottom );
					AddAdjacentEdges( roadView, Directions.LeftBottom );
					AddAdjacentEdges( roadView, Directions.RightTop );
					break;
				}

				case RoadTileType.Tside_RT_LT_RB:
				{
					AddAdjacentEdges( roadView, Directions.RightTop );
					AddAdjacentEdges( roadView, Directions.LeftTop );
					AddAdjacentEdges( roadView, Directions.RightBottom );
					break;
				}

				case RoadTileType.Turn_LB_RB:
				{
					AddAdjacentEdges( roadView, Directions.LeftBottom );
					AddAdjacentEdges( roadView, Directions.RightBottom );
					break;
				}

				case RoadTileType.Turn_LT_RT:
				{
					AddAdjacentEdges( roadView, Directions.LeftTop );
					AddAdjacentEdges( roadView, Directions.RightTop );
					break;
				}

				case RoadTileType.Turn_RB_RT:
				{
					AddAdjacentEdges( roadView, Directions.RightBottom );
					AddAdjacentEdges( roadView, Directions.RightTop );
					break;
				}

				case RoadTileType.Turn_LB_LT:
				{
					AddAdjacentEdges( roadView, Directions.LeftBottom );
					AddAdjacentEdges( roadView, Directions.LeftTop );
					break;
				}
			}
		}

		private void AddAdjacentEdges( RoadMapObjectView roadView, Directions direction )
		{
			// A missing neighbor simply yields no outer edges. A present neighbor must already
			// have its vertex map, since both lookups below use the indexer.
			if ( !roadView.Adjacent.TryGetValue( direction, out var adjacentRoadView ) )
				return;

			var vertices = _verticesByPosition[roadView.MapObjectPosition];
			var adjacentVertices = _verticesByPosition[adjacentRoadView.MapObjectPosition];

			// Each direction links the two corners on that side to the facing corners of the
			// neighbor, one way only. For example, LeftTop sends LT to the neighbor's LB and RT to
			// its RB. When the neighbor handles RightBottom, it sends its LB to this tile's LT and
			// its RB to this tile's RT, so the two calls together give two-way crossings.
			switch ( direction )
			{
				case Directions.LeftTop:
				{
					AddDirectionalEdge( vertices[Directions.LeftTop], adjacentVertices[Directions.LeftBottom] );
					AddDirectionalEdge( vertices[Directions.RightTop], adjacentVertices[Directions.RightBottom] );
					break;
				}

				case Directions.LeftBottom:
				{
					AddDirectionalEdge( vertices[Directions.LeftTop], adjacentVertices[Directions.RightTop] );
					AddDirectionalEdge( vertices[Directions.LeftBottom], adjacentVertices[Directions.RightBottom] );
					break;
				}

				case Directions.RightTop:
				{
					AddDirectionalEdge( vertices[Directions.RightTop], adjacentVertices[Directions.LeftTop] );
					AddDirectionalEdge( vertices[Directions.RightBottom], adjacentVertices[Directions.LeftBottom] );
					break;
				}

				case Directions.RightBottom:
				{
					AddDirectionalEdge( vertices[Directions.LeftBottom], adjacentVertices[Directions.LeftTop] );
					AddDirectionalEdge( vertices[Directions.RightBottom], adjacentVertices[Directions.RightTop] );
					break;
				}
			}
		}

		private void AddDirectionalEdge( SidewalkVertex start, SidewalkVertex end )
		{
			// Each call creates a new edge object even for a start and end pair already linked.
			// That is why a neighbor's lists are cleared before its inner and outer edges are
			// added again.
			var edge = new SidewalkEdge( start, end );
			_edges.Add( edge );

			if ( !_edgesByVertex.TryGetValue( start, out var edges ) )
			{
				edges = new List<SidewalkEdge>();
				_edgesByVertex[start] = edges;
			}

			edges.Add( edge );
		}

		/// <summary>
		/// Produces two separate edge objects, each stored in its own start vertex's list.
		/// </summary>
		private void AddBidirectionalEdge( SidewalkVertex a, SidewalkVertex b )
		{
			AddDirectionalEdge( a, b );
			AddDirectionalEdge( b, a );
		}

		private void SearchReachableVertices( SidewalkVertex start )
		{
			// Both collections are cleared before the null check, so a null start leaves an empty
			// reachable list rather than a stale one.
			_reachableVertices.Clear();
			_visitedRoadViews.Clear();

			if ( start == null )
				return;

			// The search begins at the exit vertex's whole tile, so all four of that tile's
			// corners count as reachable.
			var startRoadView = start.RoadView;
			AddReachableVertices( startRoadView, _visitedRoadViews );
		}

		private void AddReachableVertices( RoadMapObjectView roadView, ICollection<RoadMapObjectView> visited )
		{
			// A null view or one already visited ends the branch. Marking a tile visited before
			// recursing keeps loops of adjacent tiles from repeating, and recursion depth grows by
			// one frame per newly visited tile.
			if ( roadView == null || visited.Contains( roadView ) )
				return;

			// Because this follows tile adjacency rather than edges, every corner of a connected
			// tile is added whatever inner edges its type has.
			foreach ( var pair in _verticesByPosition[roadView.MapObjectPosition] )
				_reachableVertices.Add( pair.Value );

			visited.Add( roadView );
			foreach ( var pair in roadView.Adjacent )
				AddReachableVertices( pair.Value, visited );
		}

		#endregion
	}
}
