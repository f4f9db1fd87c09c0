/*
 * Linear lookups that match a map position against an IGraph's edges or nodes, returning the first
 * match or null. Positions are compared with exact float equality, so callers must pass
 * coordinates already snapped to the grid, as the connector search does with Mathf.Ceil.
 */
using Assets.LanraRa.Utilities;


namespace AllaVex.GameLogic.TrafficSystem
{
    public static class GraphUtils
    {
        public static RoadGraphEdge IsPointOnEdge (IGraph graph, Vector2F position)
        {
            for (int i = 0; i < graph.Edges.Count; i++)
            {
                RoadGraphEdge edge = graph.Edges[i];
                // Edges are axis-aligned: a point is on a horizontal edge when it shares the start
                // node's Y and its X lies between the endpoints inclusive, and the same holds with
                // the axes swapped for vertical edges. The range test requires the start node to
                // have the smaller coordinate.
                if (edge.isHorizontal)
                {
                    if (edge.StartNode.Position.Y == position.Y)
                    {
                        if (position.X >= edge.StartNode.Position.X && position.X <= edge.EndNode.Position.X)
                        {
                            return edge;
                        }
                    }
                } else
                {
                    if (edge.StartNode.Position.X == position.X)
                    {
                        if (position.Y >= edge.StartNode.Position.Y && position.Y <= edge.EndNode.Position.Y)
                        {
                            return edge;
                        }
                    }
                }
            }

            return null;
        }

        public static RoadGraphNode IsPointOnNode (IGraph graph, Vector2F position)
        {
            for (int i = 0; i < graph.Nodes.Count; i++)
            {
                if (graph.Nodes[i].Position == position)
                {
                    return graph.Nodes[i];
                }
            }

            return null;
        }
    }
}
