/*
 * Declares an order desk with unlock prices, trucks keyed by int, truck unlock level ranges, a
 * server reload and a per-truck level lookup.
 */
using System.Collections.Generic;

namespace AllaVex.GameLogic.CityOrderDesk
{
    public interface ICityOrderDesk
    {
        List<int> UnlockPremiumPrices { get; set; }

        Dictionary<int, IOrderTruck> OrderTrucks { get; set; }

        List<IOrderTruckUnlockLevel> OrderTruckUnlockLevels { get; set; }

        void ReloadOrdersFromServer();

        int GetLevelForTruck(int truckIndex);
    }
}
