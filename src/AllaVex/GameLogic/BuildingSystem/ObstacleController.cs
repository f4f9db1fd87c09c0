/*
 * Decides whether a building or a road in one business sector may go on a grid cell by checking
 * the cell's X against fixed blocked ranges for each row. Cells in any other sector, or in rows
 * other than 0 to 3, are always free. Buildings and roads share the first range table but use
 * different second tables.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;

namespace AllaVex.GameLogic.BuildingSystem
{
    public static class ObstacleController
    {
        #region Farm

        private static readonly Id<IBusinessSector> FarmSectorId = new Id< IBusinessSector >( 5 );

        /// <summary>
        /// Keyed by row (the position's Y). Each value holds the lowest blocked X in its X and the
        /// highest in its Y, so row 0 blocks X from 48 to 55 inclusive.
        /// </summary>
        private static readonly Dictionary<int, Vector2F> RailsOverOd = new Dictionary<int, Vector2F>
        {
            {0, new Vector2F(48, 55)},
            {1, new Vector2F(48, 54)},
            {2, new Vector2F(48, 53)},
            {3, new Vector2F(48, 52)}
        };

        private static readonly Dictionary<int, Vector2F> RailsUnderOd = new Dictionary<int, Vector2F>
        {
            {0, new Vector2F(32, 41)},
            {1, new Vector2F(33, 41)},
            {2, new Vector2F(34, 41)},
            {3, new Vector2F(35, 41)}
        };

        private static readonly Dictionary<int, Vector2F> RailsUnderOdForRoad = new Dictionary<int, Vector2F>
        {
            {0, new Vector2F(35, 42)},
            {1, new Vector2F(36, 42)},
            {2, new Vector2F(37, 42)},
            {3, new Vector2F(38, 42)}
        };

        public static bool IsFarmBuildingFreeOfObstacles(Vector2F position, Id<IBusinessSector> buildSectorId)
        {
            // Both second tables use the same keys, 0 to 3, as RailsOverOd, so passing this check
            // means the lookups below always find an entry.
            if (buildSectorId != FarmSectorId || !RailsOverOd.ContainsKey(position.intY))
            {
                return true;
            }

            // && binds tighter than ||, so the cell is blocked when its X falls in either range
            // for its row. Example: (34, 1) in the checked sector falls in RailsUnderOd[1] =
            // 33..41 and is blocked.
            if (position.intX >= RailsOverOd[position.intY].intX && position.intX <= RailsOverOd[position.intY].intY ||
                position.intX >= RailsUnderOd[position.intY].intX && position.intX <= RailsUnderOd[position.intY].intY)
            {
                return false;
            }

            return true;
        }

        public static bool IsFarmRoadFreeOfObstacles(Vector2F position, Id<IBusinessSector> buildSectorId)
        {
            if (buildSectorId != FarmSectorId || !RailsOverOd.ContainsKey(position.intY))
            {
                return true;
            }

            // Only the second range differs from the building check. Example: (34, 1) misses
            // RailsUnderOdForRoad[1] = 36..42 and misses 48..54, so a road is allowed where a
            // building is not.
            if (position.intX >= RailsOverOd[position.intY].intX && position.intX <= RailsOverOd[position.intY].intY ||
                position.intX >= RailsUnderOdForRoad[position.intY].intX && position.intX <= RailsUnderOdForRoad[position.intY].intY)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
