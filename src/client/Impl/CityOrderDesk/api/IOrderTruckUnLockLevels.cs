/*
 * Holds a minimum and maximum level and a count, all settable.
 */
namespace AllaVex.GameLogic.CityOrderDesk
{
    public interface IOrderTruckUnlockLevel
    {
        int MinimumLevel { get; set; }

        int MaximumLevel { get; set; }

        int Count { get; set; }
    }
}
