namespace AllaVex.GameLogic.TrafficSystem.Road
{
	public static class RoadTileTypeExtensions
	{
		/// <summary>
		/// A crossroad joins three or four roads: the intersection and the T-sides. Crossroads get crossroad markings,
		/// traffic lights and pedestrian crossings; the city enter tile is the road's own end piece and is none of them.
		/// </summary>
		public static bool IsCrossroads( this RoadTileType tileType )
		{
			switch ( tileType )
			{
				case RoadTileType.Intersection:
				case RoadTileType.Tside_LT_LB_RT:
				case RoadTileType.Tside_LB_LT_RB:
				case RoadTileType.Tside_RB_LB_RT:
				case RoadTileType.Tside_RT_LT_RB:
					return true;
				default:
					return false;
			}
		}
	}
}
