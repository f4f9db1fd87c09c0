/*
 * Declares a power station exposing read-only maximum, used and free power counts and a free-power
 * flag.
 */
using Assets.LanraRa.Utilities.Pulls;
using strange.extensions.signal.api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    public interface IPowerStationMapObject : IMapBuilding
    {
        int MaxCount { get; }
        int UsedPower { get; }
        int FreePower { get; }
        bool HasFreePower { get; }
    }
}
