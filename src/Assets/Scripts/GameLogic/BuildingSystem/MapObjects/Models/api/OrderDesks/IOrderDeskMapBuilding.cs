using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.OrderDesks
{
    /// <summary>
    /// Стол заказов сектора (MapObjectintTypes.OrderDesk).
    /// </summary>
    public interface IOrderDeskMapBuilding : IMapBuilding
    {
    }
}
