namespace AllaVex.GameLogic.TrafficSystem.Road
{
	/// <summary>
	/// The shape of a road tile, from the sides of the tile that join a neighbouring road
	/// (LB, LT, RB, RT: the <see cref="AllaVex.Engine.BuildingSystem.MapObjects.Directions"/> of the neighbours).
	/// RoadMapObjectView picks it from its neighbours (Straight_LB_RT when none fits, hence first);
	/// the traffic graphs lay their lanes and sidewalks by it and TrafficConfig keys the node offsets by it.
	/// </summary>
	public enum RoadTileType
	{
		Straight_LB_RT,
		Straight_LT_RB,
		Intersection,
		Deadlock_LB,
		Deadlock_LT,
		Deadlock_RB,
		Deadlock_RT,
		Turn_LB_LT,
		Turn_LB_RB,
		Turn_LT_RT,
		Turn_RB_RT,
		Tside_LT_LB_RT,
		Tside_LB_LT_RB,
		Tside_RB_LB_RT,
		Tside_RT_LT_RB,
		CityEnter
	}
}
