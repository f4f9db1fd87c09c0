using AllaVex.GameLogic.TrafficSystem.Graph;
using AllaVex.GameLogic.TrafficSystem.Road;
using UnityEngine;

namespace AllaVex.GameLogic.TrafficSystem
{
	/// <summary>
	/// A one-way lane of the road graph between two corner nodes: inside one road tile, or from a tile to its neighbour.
	/// </summary>
	public class RoadGraphEdge : IEdge< RoadGraphNode >
	{
		public RoadGraphEdge( RoadGraphNode start, RoadGraphNode end )
		{
			Start	= start;
			End		= end;
			Length	= Vector3.Distance( start.WorldPosition, end.WorldPosition );

			// A lane that runs inside a crossroad tile: a car that has entered it drives on through the crossroad
			// even when the light at its next node turns red.
			IsCrossroad = start.RoadView == end.RoadView && start.RoadView.RoadTileType.IsCrossroads();
		}

		public RoadGraphNode	Start		{ get; private set; }
		public RoadGraphNode	End			{ get; private set; }
		public float			Length		{ get; private set; }
		public bool				IsCrossroad	{ get; private set; }
	}
}
