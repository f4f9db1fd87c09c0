/*
 * Dijkstra's algorithm over the adjacency matrix, with each edge's length taken as the 2D distance
 * between node positions. Each node keeps its best distance so far and the node list leading up to
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem
{
    public class ShortestPathFinder : AGraphPathFinder
    {
        public override List<RoadGraphNode> FindPath(RoadGraphNode start, RoadGraphNode end, IGraph graph)
        {
            List<bool> checkedNodes = new List<bool>();
            List<PathData> nodeDatas = new List<PathData>();
            for (int i = 0; i < graph.Graph.Count; i++)
            {
                nodeDatas.Add(new PathData());
                checkedNodes.Add(false);
            }
            bool isFoundTheEnd = false;
            int currentNodeIndex = start.NodeIndex;
            nodeDatas[currentNodeIndex].Distance = 0;
            while (!isFoundTheEnd)
            {
                checkedNodes[currentNodeIndex] = true;

                for (int i = 0; i < graph.Nodes.Count; i++)
                {
                    if (graph.Graph[currentNodeIndex][i] != null)
                    {
                        if (!checkedNodes[i])
                        {
                            float distance = Vector2.Distance(graph.Nodes[currentNodeIndex].Position.ToVector2(), graph.Nodes[i].Position.ToVector2());
                            // Relaxation: a shorter route replaces the neighbour's path with a
                            // copy of the current node's path plus the current node.
                            if (nodeDatas[i].Distance > nodeDatas[currentNodeIndex].Distance + distance)
                            {
                                nodeDatas[i].Distance = nodeDatas[currentNodeIndex].Distance + distance;
                                nodeDatas[i].Path = new List<RoadGraphNode>();
                                nodeDatas[i].Path.AddRange(nodeDatas[currentNodeIndex].Path);
                                nodeDatas[i].Path.Add(graph.Nodes[currentNodeIndex]);
                            }
                        }
                    }
                }

                float minDistance = float.MaxValue;
                int minIndex = -1;
                 for (int i = 0; i < checkedNodes.Count; i++)
                {
                    // The strict less-than against float.MaxValue means unreached nodes are never
                    // picked. The loop ends when none remain, so it settles every reachable node
                    // instead of stopping at the end node.
                    if (!checkedNodes[i] && nodeDatas[i].Distance < minDistance)
                    {
                        minDistance = nodeDatas[i].Distance;
                        minIndex = i;
                    }
                }

                if (minIndex == -1)
                {
                    isFoundTheEnd = true;
                }
                else
                {
                    currentNodeIndex = minIndex;
                }
            }
            // Example: A(0,0), B(3,4), C(3,0) with edges A–B 5, A–C 3, B–C 4. Searching A to C
            // settles C at 3 with path [A], so the result is [A, C]. An unreachable end gives an
            // empty list, and an end equal to the start gives just [end].
            if (nodeDatas[end.NodeIndex].Distance == float.MaxValue)
            {
                return new List<RoadGraphNode>();
            }
            nodeDatas[end.NodeIndex].Path.Add(end);
            return nodeDatas[end.NodeIndex].Path;
        }

        private class PathData
        {
            /// <summary>
            /// MaxValue stands for not yet reached.
            /// </summary>
            public float Distance = float.MaxValue;
            public List<RoadGraphNode> Path = new List<RoadGraphNode>();
        }
    }
}
