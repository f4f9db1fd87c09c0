using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.CityMap;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.Utilities
{
    /// <summary>
    /// Состояние секторов: заблокирован ли сектор (его штаб ещё не отремонтирован), подсказка над объектом заблокированного сектора.
    /// </summary>
    public interface ISectorStatusUtil
    {
        bool IsSectorLocked(MapObjectView viewObject);

        bool IsSectorLocked(Id<IBusinessSector> sectorId);

        bool IsHeadQuarter(IMapObject mapObject);

        void ShowHintOverLockedObject(MapObjectView target);

        void ShowHintOverLockedObject(LockedSubSectorView target);
    }
}
