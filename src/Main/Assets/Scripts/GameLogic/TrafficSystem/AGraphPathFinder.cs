/*
 * Contract for road-graph path search, implemented by the random and shortest finders.
 */
using System.Collections.Generic;

namespace  AllaVex.GameLogic.TrafficSystem
{
    public abstract class AGraphPathFinder
    {
        public abstract List<RoadGraphNode> FindPath(RoadGraphNode start, RoadGraphNode end, IGraph graph);
    }
}
