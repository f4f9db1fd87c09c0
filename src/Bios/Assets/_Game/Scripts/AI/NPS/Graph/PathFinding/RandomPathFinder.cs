/*
 * Finds some route between two vertices, not necessarily the shortest, with a recursive
 * depth-first search whose edge order is flipped at random at each vertex. The visited set is an
 * instance field cleared at the start of each FindPath, so one instance serves one search at a
 * time. The recursion adds vertices to the list as it unwinds back from the goal, and FindPath
 * then adds the start and reverses the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem.Graph
{
    public class RandomPathFinder<TVertex, TEdge> : IPathFinder<TVertex, TEdge>
        where TVertex : IVertex
        where TEdge : IEdge<TVertex>
    {
        private readonly HashSet<TVertex> _visitedVertices;
        public RandomPathFinder()
        {
            _visitedVertices = new HashSet<TVertex>();
        }
        public IList<TVertex> FindPath(TVertex start, TVertex end, IGraph<TVertex, TEdge> graph)
        {
            _visitedVertices.Clear();
            var path = new List<TVertex>();
            // Example: A→B→C with end C fills the list as [C, B]; adding A gives [C, B, A], which
            // is reversed to [A, B, C]. When start equals end the result is just [start].
            FindPathInDepth(start, end, graph, path);
            path.Add(start);
            path.Reverse();
            return path;
        }

        private bool FindPathInDepth(TVertex start, TVertex end, IGraph<TVertex, TEdge> graph, ICollection<TVertex> path)
        {
            if (start.Equals(end))
            {
                return true;
            }
             // The goal itself is never marked. Every other vertex is entered at most once per
             // search, so cycles cannot recurse forever.
             _visitedVertices.Add(start);
            // a vertex with no lane leaving it (IGraph.GetEdges: null) is a dead end
            if (graph.GetEdges(start) == null)
            {
                return false;
            }
            // A coin flip picks whether edges are tried first-to-last or last-to-first, so
            // repeated searches between the same vertices can return different routes.
            if (Random.value >= 0.5f)
            {
                IList<TEdge> edges = graph.GetEdges(start);
                for (int i = 0; i < edges.Count; i++)
                {
                    var e = edges[i];
                    if (!_visitedVertices.Contains(e.End))
                    {
                        bool found = FindPathInDepth(e.End, end, graph, path);
                        if (found)
                        {
                            path.Add(e.End);
                            return true;
                        }
                    }
                }
            }
            else
            {
                IList<TEdge> edges = graph.GetEdges(start);
                for (int i = edges.Count - 1; i >= 0; i--)
                {
                    var e = edges[i];
                    if (!_visitedVertices.Contains(e.End))
                    {
                        bool found = FindPathInDepth(e.End, end, graph, path);
                        if (found)
                        {
                            path.Add(e.End);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
