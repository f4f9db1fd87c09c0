/*
 * Joins two sidewalk vertices and precomputes the edge's world length and flags. The edge counts
 * as a crossing only when both ends lie on the same crossroads tile that has an adjacent road in
 * the direction derived from the start and end vertex directions, and only a crossing can report
 * blocked.
 */
using AllaVex.GameLogic.TrafficSystem.Graph;
using AllaVex.GameLogic.TrafficSystem.Road;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem.Citizens
{
    public class SidewalkEdge : IEdge<SidewalkVertex>
    {
        public SidewalkEdge(SidewalkVertex start, SidewalkVertex end)
        {
            Start = start;
            End = end;
            Length = Vector3.Distance(start.WorldPosition, end.WorldPosition);
            IsHorizontal = Mathf.Abs(start.MapPosition.y - end.MapPosition.y) < float.Epsilon;

            IsCrossing = start.RoadView == end.RoadView && start.RoadView.RoadTileType.IsCrossroads()
                                                        && start.RoadView.Adjacent.ContainsKey(start.Direction
                                                                                                     .ToAdjacentRoadToEdge(
                                                                                                          end.Direction));
        }

        public SidewalkVertex Start { get; private set; }
        public SidewalkVertex End { get; private set; }
        public float Length { get; private set; }
        public bool IsHorizontal { get; private set; }
        public bool IsCrossing { get; private set; }

        /// <summary>
        /// Recomputed on each read, so it follows the current blocked state of both end vertices.
        /// </summary>
        public bool IsBlocked => IsCrossing && (Start.IsBlocked || End.IsBlocked);
    }
}
