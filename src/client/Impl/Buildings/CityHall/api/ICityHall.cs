/*
 * Declares a city hall building with a price, a settable dwelling limit, a read-only coin pool
 * maximum and a settable maximum tax growth time in seconds.
 */
using Assets.LanraRa.Utilities.Pulls;
using strange.extensions.signal.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    public interface ICityHall : IMapBuilding, IObjectWithPrice
    {
        int LimitDwelling { get; set; }
        int MaxCoinsPool { get; }
        int TaxesMaxGrowingTimeInSeconds { get; set; }
    }
}
