/*
 * Finds some path, not necessarily the shortest, using a depth-first search. At each node it
 * randomly scans neighbours forward or backward, so repeated calls between the same nodes can
 * return different routes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace  AllaVex.GameLogic.TrafficSystem
{
    public class RandomPathFinder : AGraphPathFinder
    {
        private List<RoadGraphNode> _path = new List<RoadGraphNode>();

        public override List<RoadGraphNode> FindPath(RoadGraphNode start, RoadGraphNode end, IGraph graph)
        {
            // The shared _path is reused across calls. The result is copied into a new list so
            // callers keep it after the next search.
            _path.Clear();

            foreach (var node in graph.Nodes)
            {
                node.NodeMark = 0;
            }

            start.NodeMark = 1;
            FindPathInDepth(start, end, graph);

            // Nodes are added as the recursion unwinds, end first: for A→B→C the list holds C, B,
            // then A here, and is reversed to A, B, C. If no path exists only the start is added,
            // so the result is just the start node.
            _path.Add(start);

            foreach (var node in graph.Nodes)
            {
                node.NodeMark = 0;
            }

            var result = new List<RoadGraphNode>(_path);
            result.Reverse();
            return result;
        }

        private bool FindPathInDepth(RoadGraphNode start, RoadGraphNode end, IGraph graph)
        {
            if (start == end)
            {
                return true;
            }

            start.NodeMark = 1;

            if (Random.value >= 0.5f)
            {
                for (int i = 0; i < graph.Nodes.Count; i++)
                {
                    // This is the start node's row of the adjacency matrix; null means no edge.
                    // The code treats column i as graph.Nodes[i].
                    RoadGraphEdge edge = graph.Graph[start.NodeIndex][i];
                    if (edge != null && graph.Nodes[i].NodeMark == 0)
                    {
                        bool isResult = FindPathInDepth(graph.Nodes[i], end, graph);
                        if (isResult)
                        {
                            _path.Add(graph.Nodes[i]);
                            return true;
                        }
                    }
                }
            }
            else
            {
                for (int i = graph.Nodes.Count - 1; i >= 0;  i--)
                {
                    RoadGraphEdge edge = graph.Graph[start.NodeIndex][i];
                    if (edge != null && graph.Nodes[i].NodeMark == 0)
                    {
                        bool isResult = FindPathInDepth(graph.Nodes[i], end, graph);
                        if (isResult)
                        {
                            _path.Add(graph.Nodes[i]);
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
