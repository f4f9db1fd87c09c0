/*
 * Declares a priced warehouse building exposing read-only maximum and current capacity; neither
 * can be set through this interface.
 */
using Assets.LanraRa.Utilities.Pulls;
using strange.extensions.signal.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    public interface IWarehouseMapObject : IMapBuilding, IObjectWithPrice
    {
        int MaxCapathity { get; }
        int CurrentCapathity { get; }
    }
}
