/*
 * Computes a route of least total edge Length with A* search. The g score is the summed Length
 * from the start, the f score adds the straight-line world distance to the goal, and the open
 * vertex with the smallest f is expanded next. The sets and score maps are instance fields reset
 * by each FindPath call. The route is rebuilt from the came-from links once the goal is picked,
 * and null is returned if the open set empties first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem.Graph
{
	public class ShortestPathFinder<TVertex, TEdge> : IPathFinder<TVertex, TEdge>
		where TVertex : IVertex
		where TEdge : IEdge<TVertex>
	{
		private readonly HashSet<TVertex> _closed = new HashSet<TVertex>();
		private readonly HashSet<TVertex> _open = new HashSet<TVertex>();
		private readonly Dictionary<TVertex, TVertex> _cameFrom = new Dictionary<TVertex, TVertex>();
		private readonly Dictionary<TVertex, float> _gScore = new Dictionary<TVertex, float>();
		private readonly Dictionary<TVertex, float> _fScore = new Dictionary<TVertex, float>();

		public IList<TVertex> FindPath(TVertex start, TVertex end, IGraph<TVertex, TEdge> graph)
		{
			_closed.Clear();
			_open.Clear();
			_open.Add(start);
			_cameFrom.Clear();
			_gScore.Clear();
			_gScore[start] = 0;
			_fScore.Clear();
			_fScore[start] = HeuristicCostEstimate(start, end);
			while (_open.Count > 0)
			{
				var current = GetVertexWithLowestCost();
				if (current.Equals(end))
				{
					return ReconstructPath(current);
				}
				_open.Remove(current);
				_closed.Add(current);
				// a vertex with no lane leaving it (IGraph.GetEdges: null) leads nowhere
				var edges = graph.GetEdges(current);
				if (edges == null)
					continue;
				foreach (var edge in edges)
				{
					var neighbor = edge.End;
					if (_closed.Contains(neighbor))
						continue;

					// A new neighbor joins the open set before its score check, but its missing g
					// score counts as infinity, so its f score is written before it can be picked.
					if (!_open.Contains(neighbor))
						_open.Add(edge.End);

					float distance = _gScore[current] + edge.Length;
					float gScore = !_gScore.ContainsKey(neighbor) ? 
						float.PositiveInfinity : _gScore[neighbor];
					// Example: current g 3 plus Length 2 gives 5; a neighbor already at 4 keeps
					// its scores and link, while one at 6 is relinked through current.
					if (distance >= gScore)
						continue;

					_cameFrom[neighbor] = current;
					_gScore[neighbor] = distance;
					_fScore[neighbor] = distance + HeuristicCostEstimate(neighbor, end);
				}
			}
			return null;
		}

		private static float HeuristicCostEstimate(TVertex start, TVertex goal)
		{
			return Vector3.Distance(start.WorldPosition, goal.WorldPosition);
		}

		private TVertex GetVertexWithLowestCost()
		{
			float lowestCost = float.PositiveInfinity;
			TVertex vertexWithLowestCost = default(TVertex);
			foreach (var vertex in _open)
			{
				float cost = _fScore[vertex];
				// With <= a tie goes to the vertex enumerated last.
				if (cost <= lowestCost)
				{
					vertexWithLowestCost = vertex;
					lowestCost = cost;
				}
			}
			return vertexWithLowestCost;
		}

		private IList<TVertex> ReconstructPath(TVertex current)
		{
			var path = new List<TVertex> {current};
			// The start has no came-from entry, so the walk stops there; e.g. {B:A, C:B} from C
			// gives [C, B, A], reversed to [A, B, C].
			while (_cameFrom.ContainsKey(current))
			{
				current = _cameFrom[current];
				path.Add(current);
			}
			path.Reverse();
			return path;
		}
	}
}
