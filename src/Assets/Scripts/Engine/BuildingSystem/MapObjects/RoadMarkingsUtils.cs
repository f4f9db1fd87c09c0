using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.TrafficSystem.Road;

namespace AllaVex.Engine.BuildingSystem.MapObjects
{
    /// <summary>
    /// Picks the markings of a road tile once its shape and its neighbours are known.
    /// </summary>
    public static class RoadMarkingsUtils
    {
        public static RoadMarkingsType GetRoadTileMarkings(RoadMapObjectView road)
        {
            if (road.RoadTileType.IsCrossroads())
            {
                return RoadMarkingsType.Crossroad;
            }

            // The special tiles (the city enter, the bridge, the exits of the order desk) have their own look.
            if ((RoadLevelType)road.Level != RoadLevelType.Simple || road.RoadTileType == RoadTileType.CityEnter)
            {
                return RoadMarkingsType.NoMarkings;
            }

            if (road.RoadTileType == RoadTileType.Straight_LB_RT || road.RoadTileType == RoadTileType.Straight_LT_RB)
            {
                return road.HasAdjacentCrossroads ? RoadMarkingsType.Crosswalk : RoadMarkingsType.DividingLine;
            }

            // Turns and dead ends.
            return RoadMarkingsType.NoMarkings;
        }
    }
}
